/*
 * Opens the configured url when this component receives an OnClick message.
 */
using UnityEngine;

public class UrlOpen : MonoBehaviour {

	public string url;
	void OnClick () {
		Application.OpenURL(url);
	}
}
