using UnityEngine;

/// <summary>
/// Add this script to the camera that you want to position over a certain area of the screen.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;		// Camera to render the viewport for
	public Transform topLeft;		// Transform marking the left-top corner
	public Transform bottomRight;	// Transform marking the right-bottom corner
	public float fullSize = 1f;		// Full orthographic size for the UI (to base off 4:3 screen)

	Camera mCam;

	// Use this for initialization
	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			// Hiding the corner marker also hides this camera.
			if (topLeft.gameObject.activeInHierarchy)
			{
				Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
				Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

				// Screen y grows upward, so the bottom-right corner gives the rect's origin y.
				// Dividing by screen size gives viewport fractions, e.g. x 200 on a
				// 1000-pixel-wide screen becomes 0.2.
				Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
					(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

				// Scaling by the rect height keeps the UI at the same on-screen size as it has at
				// full screen height.
				float size = fullSize * rect.height;

				if (rect != mCam.rect) mCam.rect = rect;
				if (mCam.orthographicSize != size) mCam.orthographicSize = size;
				mCam.enabled = true;
			}
			else
			{
				mCam.enabled = false;
			}
		}
	}
}
