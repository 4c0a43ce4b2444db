/*
 * Scales the attached camera's vertical field of view by screen height once at start, including in
 * edit mode: 115 at 960 pixels, so a 480-pixel screen gives 115 / 2 = 57.5.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraFOV : MonoBehaviour {
	
	[SerializeField] [HideInInspector] Camera viewcamera;
    float def_fov = 115;

	void OnEnable() {
		if (viewcamera == null) {
			viewcamera = gameObject.GetComponent<Camera> ();
		}
	}

	void Start () {
		UpdateFOV();
	}

	void UpdateFOV() {
		if (viewcamera == null) {
			return;
		}
		viewcamera.fieldOfView = def_fov / (960f / Screen.height);
	}
}
