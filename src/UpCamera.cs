/*
 * Camera built on BaseCamera that reports whether its Gauss component is enabled; Init leaves it
 * inactive.
 */
using UnityEngine;
using GameExtention;

public class UpCamera : BaseCamera
{
	public enum CameraType : int
	{
		Camera2D = 0,
		Camera3D
	}

	[HideInInspector] public CameraType cameratype;
	[SerializeField] private Gauss gauss;
	public bool IsGaussBlur { 
		get{ 
			return gauss != null ? gauss.enabled : false;
		} 
		set {
		}
	}

	public void Init(){
		if (this.IsActive) {
			this.IsActive = false;
		}
	}

}
