/*
 * Wraps a tk2dCamera fetched from CacheGameObject and cached on first use. It exposes that
 * camera's pixels-per-meter, field of view, zoom and the Unity Camera's world and screen
 * conversions to subclasses such as BgCamera and UpCamera.
 */
using UnityEngine;
using GameExtention;

public class BaseCamera : BaseObject {

	[SerializeField] tk2dCamera _camera;
	protected UnityBloomParams unity_bloomparams;

	public tk2dCamera GetTK2DCamera { get {
			// If no tk2dCamera is found, this stays null and the lookup runs again on every
			// access.
			if (_camera == null) {
				_camera = CacheGameObject.GetComponent<tk2dCamera> ();
			}
			return _camera;
		}
	}

	public Camera GetCamera { get {
			return GetTK2DCamera.ScreenCamera;
		}
	}

    public float PPM { get {
			// Falls back to 100 pixels per meter when no tk2dCamera exists; FOV, Zoom and the
			// conversion helpers have no such guard.
			if (this.GetTK2DCamera != null) {
				return this.GetTK2DCamera.CameraSettings.orthographicPixelsPerMeter;
			} else {
				return 100;
			}
		}
	}

	public float FOV {
		get { return GetTK2DCamera.CameraSettings.fieldOfView; }
		set { GetTK2DCamera.CameraSettings.fieldOfView = value;}
	}

	public float Zoom{
		get{return this.GetTK2DCamera.ZoomFactor;}
		set{ this.GetTK2DCamera.ZoomFactor = value;}
	}



	#region UNITY POSSET EFFECT CLASS
	// pro standardのエフェクト付加用

    public void ImageEffectSwitch() {
	}

	public void SetBloomValue(float threshold, float intensity, float softness) {
	}

	public void SetBloomValue(float threshold) {
	}

	public void BloomValueInit() {
	}

	public bool IsFxProUse() {
        return false;
	}

	public void ImageEffectDisable() {
	}

	protected struct UnityBloomParams {
		public float threshold;
		public float intensity;
	}

    #endregion

    /// <summary>
    /// All conversions go through GetCamera, the tk2dCamera's ScreenCamera, so they follow that
    /// camera's projection and zoom.
    /// </summary>
    public Vector3 WorldToScreenPoint(Vector3 point) {
       return this.GetCamera.WorldToScreenPoint(point);
    }
    public Vector3 ScreenToWorldPoint(Vector3 point) {
        return this.GetCamera.ScreenToWorldPoint(point);
    }

    public Ray ScreenPointToRay(Vector3 point) {
        return this.GetCamera.ScreenPointToRay(point);    
    }
}
