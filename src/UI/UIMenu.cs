/*
 * Drives the pause menu. Opening it pauses the music, shows the menu body, turns on the background
 * collider (and the upper screen's collider if that screen is up), and swaps the banner ad for a
 * rectangle ad at the configured position. Closing reverses these steps and fires the back
 * button's callback. The home, select, mail and escape buttons each hold a ButtonObj callback that
 * UIManager assigns through the Set...Event methods, and the On... handlers fire them, ignoring
 * taps while a camera fade is active. Home and select share the istap latch, so only the first of
 * the two is honoured.
 */
using UnityEngine;
using System;

namespace UI
{
	public class UIMenu : MonoBehaviour, IUIObject
    {
        #region button structure

        [System.Serializable]
        public class Button
        {
            public ButtonObj home;
            public ButtonObj stageselect;
            public ButtonObj back;
            public ButtonObj hint;
            public ButtonObj answer;
            public ButtonObj mail;
            public ButtonObj escape;
        }

        #endregion
        /// <summary>
        /// Chooses which rectangle ad slot is shown while the menu or the options panel is open.
        /// </summary>
        public enum AdPoint
        {
            Center,
            Top,
            Bottom,
        }

        [SerializeField]
        private AdPoint adpoint;

        [SerializeField]
        private Collider2D coll = null;
        [SerializeField]
        private GameObject body = null;
		
		// めにゅ～のぼたん
        [SerializeField]
        private Button button;

		private BaseGameManager manager = null;

        /// <summary>
        /// Set by OnHome or OnSelect and not cleared anywhere in this class, so after either one
        /// runs, both ignore further taps.
        /// </summary>
        private bool istap = false;

        private string hinttag;
        private string answertag;

        private int stageid = 1;

        private bool istextwindow = false;

        public Action showfinish;

        private GameAd gamead = null;

        private bool issv_close = false;

        #region property

        /// <summary>
        /// Turned on by OnSV, OnPurchase and OnReStore, and off again by OptionHide.
        /// </summary>
        public bool IsColl { get { return coll.enabled; } set { coll.enabled = value; } }
        public bool IsActive
        {
            get
            {
                // A missing body reads as closed, and writes to it are ignored.
                return body == null ? false : body.activeSelf;
            }

            set
            {
                if (body != null)
                {
                    body.SetActive(value);
                }
            }
        }

        public Button GetButton { get { return button; } }

        public bool IsAnswewr { get; private set; }
        #endregion
        #region Event Delegate
        public void Init(BaseGameManager _manager)
        {
            manager = _manager;

            // The body is hidden only if it was shown, so the menu always starts out closed.
            if (IsActive)
            {
                IsActive = false;
            }

            IsAnswewr = false;
            stageid = SceneMerge.GetActiveSceneID();

            hinttag = PublicMethod.StringBuild("hint");
            answertag = PublicMethod.StringBuild("answer");
            // If removal of ads has been purchased, the in-app purchase banner is hidden from the
            // start.
            if (IAPExtention.GetRemoveAdsFlug())
            {
                iapbanner.SetActive(false);
            }
        }

        public void OnMenu()
        {
            // Taps during a camera fade are ignored, as in the other tap handlers.
            if (CameraFade.IsActive)
            {
                return;
            }
            MenuSound("up");
            // MenuShow plays no sound of its own, so calling it directly opens the menu silently.
            MenuShow();
        }
        public void MenuShow()
        {
            AudioController.PauseMusic(0f);

            IsActive = true;
            // The background collider is always enabled here; the upper screen's collider only
            // when that screen is up, matching the checks in MenuClose_NoSE.
            manager.GetBgObj.IsColl = true;
            if (manager.GetUpScreen.IsUp)
            {
                manager.GetUpScreen.IsColl = true;
            }

            if (manager.GetTextWindow.IsActive)
            {
            }
            // Ads are touched only when an AdManager exists and removal of ads hasn't been bought.
            // The banner is hidden so the rectangle takes its place.
            if (AdManager.Instance != null && !IAPExtention.GetRemoveAdsFlug())
            {
                AdManager.Instance.BannerHide();

                // The three slot names line up with the three AdPoint values; for example, Center
                // shows the middle rectangle.
                if (adpoint == AdPoint.Top)
                {
                    AdManager.Instance.RectangleShow("上段レクタングル");
                }
                else if (adpoint == AdPoint.Center)
                {
                    AdManager.Instance.RectangleShow("レクタングル");
                }
                else if (adpoint == AdPoint.Bottom)
                {
                    AdManager.Instance.RectangleShow("下段レクタングル");
                }
            }
        }
        public void OnBack()
        {
            if (CameraFade.IsActive)
            {
                return;
            }
            MenuSound("btn_close");
        }
        public void MenuClose()
        {
            AudioController.UnpauseMusic(0f);

            // Plays the close sound, then hands the rest of the closing to MenuClose_NoSE.
            MenuSound("btn_close");

            IsActive = false;
            MenuClose_NoSE();
        }

        public void MenuClose_NoSE()
        {
            AudioController.UnpauseMusic(0f);

            IsActive = false;
            // When the upper screen is up, only its collider is turned off and the background
            // collider stays on; otherwise the background collider is turned off.
            if (!manager.GetUpScreen.IsUp)
            {
                manager.GetBgObj.IsColl = false;
            }

            if (manager.GetUpScreen.IsUp)
            {
                manager.GetUpScreen.IsColl = false;
            }

            // Fires the back callback, which UIManager sets to an empty action.
            if (button.back != null)
            {
                button.back.EventExecute();
            }
            if (istextwindow)
            {
                istextwindow = false;
            }

            // Mirrors MenuShow: the rectangle is removed and both the top and bottom banners are
            // shown again.
            if (AdManager.Instance != null && !IAPExtention.GetRemoveAdsFlug())
            {
                AdManager.Instance.RectangleHide();

                AdManager.Instance.BannerShow("上段バナー");
                AdManager.Instance.BannerShow("下段バナー");
            }
        }

        #region Game Close

        /// <summary>
        /// A handler returns whether it dealt with closing the game; GameClose returns false when
        /// no handler is set.
        /// </summary>
        public delegate bool onGameClose();

        public onGameClose OnGameClose { get; set; }

        private bool GameClose()
        {
            if (OnGameClose != null)
            {
                return OnGameClose();
            }

            return false;
        }

        #endregion

        public void OnHome()
        {
            // The istap latch here is shared with OnSelect.
            if (CameraFade.IsActive || istap)
            {
                return;
            }
            istap = true;
            // Session data is cleared before the home callback runs.
            Session.AllDelete();

            if (button.home != null)
            {
                button.home.EventExecute();
            }
        }

        public void OnSelect()
        {
            if (CameraFade.IsActive || istap)
            {
                return;
            }
            istap = true;

            if (button.stageselect!=null)
            {
                button.stageselect.EventExecute();
            }
        }

        public void OnMail()
        {
            if (CameraFade.IsActive)
            {
                return;
            }

            // Mail has no istap check, so it can fire repeatedly.
            if (button.mail!=null)
            {
                button.mail.EventExecute();
            }
        }

        /// <summary>
        /// Each Set...Event method replaces the stored callback through ButtonObj.SetEvent, and
        /// does nothing if that button isn't assigned.
        /// </summary>
        public void SetBackEvent(EventDelegate.Callback callback)
        {
            if (button.back != null)
            {
                button.back.SetEvent(callback);
            }
        }
        public void SetHomeEvent(EventDelegate.Callback callback)
        {
            if (button.home != null)
            {
                button.home.SetEvent(callback);
            }
        }
        public void SetSelectEvent(EventDelegate.Callback callback)
        {
            if (button.stageselect != null)
            {
                button.stageselect.SetEvent(callback);
            }
        }
        public void SetMailEvent(EventDelegate.Callback callback)
        {
            if (button.mail != null)
            {
                button.mail.SetEvent(callback);
            }
        }

        /// <summary>
        /// The escape callback runs before the external link is opened.
        /// </summary>
        public void OnOtherEscape()
        {
            if (button.escape!=null)
            {
                button.escape.EventExecute();
            }
            string url = string.Empty;

            #region url

            url = "https://goo.gl/rHvuzf";

            #endregion

            // Application.OpenURL hands the link to the device's handler for it.
            Application.OpenURL(url);
        }
        public void SetOtherEscapeEvent(EventDelegate.Callback callback)
        {
            if (button.escape != null)
            {
                button.escape.SetEvent(callback);
            }
        }
        #endregion

        #region SE

        public event Action OnTutorial;

        //決定
        public void MenuOKSound() { }

        //戻る
        public void MenuBackSound() { }

        /// <summary>
        /// The clip plays only when the AudioController singleton exists, so the menu still works
        /// in scenes without one.
        /// </summary>
        private void MenuSound(string soundname)
        {
            if (SingletonMonoBehaviour<AudioController>.Instance != null)
            {
                AudioController.Play(soundname);
            }
        }

        /// <summary>
        /// Plays the button sound, then raises OnTutorial if anyone has subscribed.
        /// </summary>
        public void OnTutorialButton()
        {
            MenuSound("btn");
            if (OnTutorial != null)
            {
                OnTutorial();
            }
        }

        /// <summary>
        /// Does nothing without a SoundControl instance. Otherwise it enables coll, hides the
        /// rectangle ad and shows the sound panel.
        /// </summary>
        public void OnSV()
        {
            if (Singleton<SoundControl>.Instance != null)
            {
                IsColl = true;
                if (AdManager.Instance != null && !IAPExtention.GetRemoveAdsFlug())
                {
                    AdManager.Instance.RectangleHide();
                }
                Singleton<SoundControl>.Instance.Show();
            }
        }

        /// <summary>
        /// Undoes OnSV: the collider is turned off and the rectangle for adpoint is shown again.
        /// The banners stay hidden, as they were in MenuShow.
        /// </summary>
        public void OptionHide()
        {
            IsColl = false;

            if (AdManager.Instance != null && !IAPExtention.GetRemoveAdsFlug())
            {
                if (adpoint == AdPoint.Top)
                {
                    AdManager.Instance.RectangleShow("上段レクタングル");
                }
                else if (adpoint == AdPoint.Center)
                {
                    AdManager.Instance.RectangleShow("レクタングル");
                }
                else if (adpoint == AdPoint.Bottom)
                {
                    AdManager.Instance.RectangleShow("下段レクタングル");
                }
            }
        }
        #endregion
        #region hint & answer

        private  UIHint _hint = null;

        /// <summary>
        /// Fetched from the BaseGameManager singleton on first access and then cached; stays null
        /// while no singleton exists.
        /// </summary>
        private UIHint hint
        {
            get
            {
                if (Singleton<BaseGameManager>.Instance != null)
                {
                    if (_hint == null)
                    {
                        _hint = Singleton<BaseGameManager>.Instance.GetHint;
                    }
                }

                return _hint;
            }
        }

        #endregion


        #region アイエイピーバナー表示非表示
        [SerializeField]
        private GameObject iapbanner;

        /// <summary>
        /// Reads and writes iapbanner directly; this is the same object Init hides once ads have
        /// been removed.
        /// </summary>
        public bool IsIAPBanner
        {
            get
            {
                return iapbanner.activeSelf;
            }
            set
            {
                iapbanner.SetActive(value);
            }
        }

        /// <summary>
        /// Enables coll, then hands the purchase to the hint obtained through the hint property.
        /// </summary>
        public void OnPurchase()
        {
            IsColl = true;
            hint.OnPurchase();
        }

        public void OnReStore()
        {
            IsColl = true;
            hint.OnReStore();
        }
        #endregion
    }
}
