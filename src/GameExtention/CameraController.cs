/*
 * Holds a background and an upper camera, searched among children when not assigned. It drives
 * their Init, their active flags and the background overlay depending on menu state. It also plays
 * states on an Animator and relays each finish callback to subscribers as a state tag.
 */
using UnityEngine;

namespace GameExtention{
	public class CameraController : MonoBehaviour {

		public delegate void AnimaFinish(string statetag);
		public event AnimaFinish OnAnimaFinish;

		private float rote_value ;
		[SerializeField] BgCamera stage_cam;
		[SerializeField] UpCamera sub_cam;
		[SerializeField] GameObject option3d;
		[SerializeField] Animator camera_anima;
		private int stagecam_count;
		private bool isbgcameragauss = false;

		void Awake() {

			// If either reference is missing, both are replaced by the search, which includes
			// inactive children.
			if(stage_cam == null || sub_cam == null) {
				EditorInit();
			}
		}

		// mb_object scriptのdisable から コールされる
		public void EditorInit() {
			stage_cam = this.transform.GetComponentInChildren<BgCamera>(true);
			sub_cam = this.transform.GetComponentInChildren<UpCamera>(true);
		}

		public void Init() {
			stage_cam.Init();
			sub_cam.Init();
		}

		public BgCamera GetBgCamera {
			get {
				return stage_cam;
			}
		}
		public UpCamera GetUpCamera {
			get {
				return sub_cam;
			}
		}
		public bool IsBgCamera {
			get {
				return GetBgCamera.IsActive;
			}
			set {
				GetBgCamera.IsActive = value;
			}
		}
		public bool IsUpCamera {
			get {
				return GetUpCamera.IsActive;
			}
			set {
				GetUpCamera.IsActive = value;
			}
		}

        /// <summary>
        /// Opening the menu over an active upper camera forces the overlay on through
        /// IsUpEffectObj, ignoring bgeffect; opening it otherwise requests it through the bgeffect
        /// gate. Closing makes the overlay follow whether the upper camera is active.
        /// </summary>
        public void MenuActive(bool isactive) {
            if (isactive) {
                if (sub_cam.IsActive) {
                    stage_cam.IsUpEffect = false;
                    stage_cam.IsUpEffectObj = true;
                } else {
                    stage_cam.IsUpEffect = true;
                }

            } else if (sub_cam.IsActive) {
                stage_cam.IsUpEffect = true;

            } else {
                stage_cam.IsUpEffect = false;
            }
        }

        #region ANIMATION

        public void AnimationPlay(string statename) {
			// Switches straight to the named state on the Animator's default layer, without
			// blending.
			camera_anima.Play (statename);
		}	

		// animator の アニメ終了時に呼ばれる
		void AnimationFinish(string statetag) {
			if (OnAnimaFinish != null) {
				OnAnimaFinish (statetag);
			}
		}

		#endregion
	}
}
