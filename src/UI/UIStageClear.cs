/*
 * Runs the stage-clear sequence. FadeInit configures two alpha tweens on the fade sprite and one
 * on the clear button. FadeStart records progress and fades the screen partway in, after which the
 * clear button appears. Tapping the button fades it out and fades the screen to full opacity
 * before the caller's action runs. EventStart then shows the result screen, saving progress and
 * showing a rectangle ad. The home, select, retry and next handlers share one istap latch and end
 * in a camera transition to the chosen scene. Init must run before FadeInit, since FadeInit
 * configures the tweens Init creates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;

namespace UI
{
	public class UIStageClear : MonoBehaviour,IUIObject
    {

        #region Field

        [SerializeField]
		private GameObject panel;
        [SerializeField]
        private GameObject clearfade;

        /// <summary>
        /// The alpha at which the first screen fade stops before the clear button appears; the
        /// second fade continues from this value to 1.
        /// </summary>
        [SerializeField, MyRange(0f, 1f)]
        private float fadealpha = 0.3f;

        [SerializeField]
        private GameObject fadesprite;
        [SerializeField]
        private TweenAlpha clearbutton;
        [SerializeField]
        private GameObject clearobj;

        private BaseGameManager manager;

        private TweenAlpha re_clearbutton;

        /// <summary>
        /// Index 0 holds the fade up to fadealpha; index 1 holds the fade from there to 1.
        /// </summary>
        private List<TweenAlpha> clearfades = new List<TweenAlpha>();

        private Collider2D coll_clearbutton;

        private int stageid = 0;
        private bool istap;

        /// <summary>
        /// A latch so that only the clear button's first tap counts.
        /// </summary>
        private bool isclearbutton = false;

        /// <summary>
        /// Set by FadeStart so that EventStart doesn't play the clear sound a second time.
        /// </summary>
        private bool isfade = false;

        #endregion

        #region unity api

        public void Init(BaseGameManager _manager)
        {
            manager = _manager;

            stageid = SceneMerge.GetActiveSceneID();

            // Both tweens go on the same fade sprite and are disabled, so nothing plays until
            // FadeInit and FadeStart.
            for (int i = 0; i < 2; i++)
            {
                clearfades.Add(fadesprite.AddComponent<TweenAlpha>());
                clearfades[i].enabled = false;
            }

            coll_clearbutton = clearbutton.GetComponent<Collider2D>();
            // The clear button stays untappable until the first fade finishes.
            coll_clearbutton.enabled = false;
        }
        #endregion
        /// <summary>
        /// 変数を初期化する
        /// </summary>
        public void FadeInit(float fadetime, Action action)
        {
            // clear fade begin...
            clearfades[0].duration = 0.5f;
            // With fadealpha at 0.3, for example, the screen goes from 0 to 0.3 in half a second
            // before the button tween plays.
            clearfades[0].from = 0f;
            clearfades[0].to = fadealpha;
            clearfades[0]
                .SetOnFinished(
                () =>
                {
                    // Once the first fade ends, the clear button tween is played and its collider
                    // enabled inside CoroutineCommon.Wait's callback.
                    CoroutineCommon.Wait(() =>
                    {
                        clearbutton.PlayForward();
                        coll_clearbutton.enabled = true;
                    }
                    );
                });

            // 削除用コンポーネント
            re_clearbutton = clearbutton.gameObject.AddComponent<TweenAlpha>();
            // The added tween is disabled at once so it waits for OnClearButton. It fades the
            // button to 0 over fadetime seconds.
            re_clearbutton.enabled = false;
            re_clearbutton.duration = fadetime;
            #region 透明度からスタートしている場合
            // Starts from the alpha the button's own tween ends at, so the fade-out doesn't jump.
            re_clearbutton.from = clearbutton.to;
            #endregion
            re_clearbutton.to = 0f;

            clearfades[1].duration = fadetime;
            // Continues from fadealpha, for example from 0.3 up to 1 over fadetime seconds.
            clearfades[1].from = clearfades[0].to;
            clearfades[1].to = 1f;
            clearfades[1]
                .SetOnFinished(
            () =>
            {
                // The fade layer is hidden before the caller's action runs; action is called
                // without a null check, so callers must pass one.
                IsFadeScreen = false;

                action();
            });
        }
        /// <summary>
        /// ゴール演出の処理群
        /// </summary>
		public void FadeStart()
        {
            // Marks the fade path so a later EventStart skips its own clear sound.
            isfade = true;
            SetData();
            AudioController.Play("clear");
            // Setting IsFadeScreen also activates the panel if it is hidden.
            IsFadeScreen = true;
            clearfades[0].PlayForward();
        }
        /// <summary>
        ///クリアボタン押されたときに起動
        /// </summary>
        public void OnClearButton()
        {
            if (isclearbutton) return;

            //クリックSE
            if (SingletonMonoBehaviour<AudioController>.Instance != null)
            {
                AudioController.Play("clear_btn");
            }
            // The collider is disabled before the tweens start, so the button can't be tapped
            // while it fades.
            coll_clearbutton.enabled = false;
            isclearbutton = true;
            re_clearbutton.PlayForward();
            // Both tweens run together; the finish handler on clearfades[1] then calls the action
            // given to FadeInit.
            clearfades[1].PlayForward();
        }

        /// <summary>
        /// Saves two PlayerPrefs flags: a release flag for the next stage and a clear flag for this
        /// one. Each is written only while it is still 0.
        /// </summary>
        public void SetData()
        {
            stageid = SceneMerge.GetActiveSceneID();
            #region 次のステージ開放フラグ
            // next stage release
            string releasekey = PublicMethod.StringBuild("stage", stageid + 1, "_release");

            // An absent key reads as 0, meaning not yet released; it is set to 1 once and never
            // lowered here.
            int value = PlayerPrefs.GetInt(releasekey, 0);

            if (value == 0)
            {
                PlayerPrefs.SetInt(releasekey, 1);
            }
            #endregion
            #region 現在のステージ・クリアフラグ
            // now stage

            string nowkey = PublicMethod.StringBuild("stage", stageid, "_clear");

            int n_value = PlayerPrefs.GetInt(nowkey, 0);

            // Only the first clear of a stage sends a clearstage log carrying the stage ID, so
            // repeat clears are not logged again.
            if (n_value == 0)
            {
                PlayerPrefs.SetInt(nowkey, 1);

                ActTransmission.PostData clearstagelog = new ActTransmission.PostData("clearstage", stageid);

                CoroutineCommon.Start(
                    ActTransmission.DataTransmission.LogToServer(
                        clearstagelog));
            }
            #endregion
        }

		public void EventStart()
        {
            // Skips the clear sound if FadeStart has already played it.
            if (!isfade)
            {
                AudioController.Play("clear");
            }
            if (OnClearShow != null)
            {
                OnClearShow();
            }
            // Calling SetData again after FadeStart changes nothing, because both flags are
            // already 1.
            SetData();

            IsClearScreen = true;

            if (AdManager.Instance != null && !IAPExtention.GetRemoveAdsFlug())
            {
                AdManager.Instance.RectangleShow("レクタングル");
            }

            if (OnShow != null)
            {
                // OnShow's coroutine is started with an empty completion callback.
                StartCoroutine(OnShow(() => { }));
            }
        }

        public event Action OnClearShow;

        /// <summary>
        /// finish action
        /// </summary>
        public event StageExtension.DelayProcessing OnShow;

        public bool IsActive
        {
            get
            {
                return panel.activeSelf;
            }

            set
            {
                panel.SetActive(value);
            }
        }

        public bool IsFadeScreen
        {
            get
            {
                return clearfade.activeSelf;
            }

            set
            {
                // Turning the fade on also activates the panel; turning it off leaves the panel as
                // it is.
                if (!IsActive)
                    IsActive = value;

                clearfade.SetActive(value);
            }
        }

        public bool IsClearScreen
        {
            get
            {
                return clearobj.activeSelf;
            }

            set
            {
                // Turning the clear screen on also activates the panel; turning it off leaves the
                // panel as it is.
                if (!IsActive)
                    IsActive = value;

                clearobj.SetActive(value);
            }
        }

        #region evnet controll

        public void OnHome()
        {
            // Every scene button sets istap, and nothing in this class clears it, so after the
            // first one the others are ignored.
            if (CameraFade.IsActive || istap)
            {
                return;
            }

            istap = true;
            StartCoroutine(OnButton("Home", "home"));
        }
        public void OnSelect()
        {
            if (CameraFade.IsActive || istap)
            {
                return;
            }

            istap = true;
            StartCoroutine(OnButton("Select", "select"));
        }
        public void OnRetry()
        {
            if (CameraFade.IsActive || istap)
            {
                return;
            }

            istap = true;
            StartCoroutine(OnButton(SceneMerge.GetActiveSceneName(), "retry"));
        }

        public void OnNext()
        {
            if (CameraFade.IsActive || istap)
            {
                return;
            }

            istap = true;

            string scenename = "Home";
            // Stages below 8 move on to the next stage's scene, for example from 3 to the name
            // built from "Stage" and "04". From stage 8 on, Next goes to Home.
            if (stageid < 8)
            {
                scenename = PublicMethod.StringBuild("Stage", (stageid + 1).ToString("d2"));
            }
            StartCoroutine(OnButton(scenename, "next"));
        }

        public void OnMail()
        {
            AdInterstitial.IsExclusion = true;
            if (SingletonMonoBehaviour<AudioController>.Instance != null)
            {
                AudioController.Play("btn");        // サウンドを鳴らすように
            }
            string mailAddress = "support@example.com";
            string subject = PublicMethod.StringBuild("android", " ", "1.0.0", " ", "さくらまつり", "：不具合報告");
            // The subject is escaped before it is placed in the mailto link.
            subject = PublicMethod.StringBuild(PublicMethod.MyEscapeURL(subject));

            string text = PublicMethod.StringBuild("mailto:", mailAddress, "?subject=", subject);

            Application.OpenURL(text);
        }
        public void OnSNS()
        {
        }

        private IEnumerator OnButton(string scenename, string btn_type,IEnumerator ienumerator=null)
        {
            // Banner and rectangle ads are hidden before leaving the scene.
            if (AdManager.Instance!=null && !IAPExtention.GetRemoveAdsFlug())
            {
                AdManager.Instance.BannerHide();
                AdManager.Instance.RectangleHide();
            }
            AudioController.StopMusic(0.5f);
            // Next uses its own start sound; every other button plays the generic one.
            string audiotag = btn_type == "next" ? "btn_start_next" : "btn";
            AudioObject audio = AudioController.Play(audiotag);

            // The loading text and fade lock are set before CameraFade.Trans fades over
            // Constans.FadeInterval and loads scenename.
            CameraFade.IsLoadingTextShow = true;
            CameraFade.IsFadeLock = true;
            yield return CameraFade.Trans(Constans.FadeInterval, scenename);
        }

    }
    #endregion  
}
