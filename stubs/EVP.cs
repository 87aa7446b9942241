// Stand-in for the EVP vehicle camera: it holds the vehicle it follows and moves no camera.
using UnityEngine;

namespace EVP
{
	public class VehicleCameraController : MonoBehaviour
	{
		public Transform target;
	}
}
