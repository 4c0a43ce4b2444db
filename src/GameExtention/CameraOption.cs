/*
 * Keeps a camera pose as a Transform plus a field-of-view value. SetParams reparents the
 * Transform, copies the camera's position, local rotation and FOV into it, and renames it by
 * position among its siblings.
 */
using UnityEngine;

namespace GameExtention{
	// カメラ操作で必要になる パラメータのholder
	public class CameraOption : MonoBehaviour {

		[SerializeField][HideInInspector] Transform points;
		public Transform Points{
			get{
				if (points == null) {
					points = this.transform;
				}
				return this.points;
			}
		}
		[SerializeField][HideInInspector] float fov;
		public float FOV{
			get{ return this.fov; } 
		}
		public void SetParams(Transform parent, BaseCamera _camera) {
			Points.parent = parent;
			Points.position = _camera.Position;
			Points.localRotation = _camera.LocalRotation;
			fov = _camera.FOV;

			// The child count is read after reparenting, so a Transform that becomes the third
			// child is named 03.
			Points.name = parent.childCount.ToString ("d2");
		}

	}
}
