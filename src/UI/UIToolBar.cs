/*
 * The in-game tool bar: the top bar (menu, select and hint buttons, item boxes, location labels)
 * and the bottom bar (arrows, back, close-up close buttons). Both are taken from the serialized
 * fields, else from the children, and are set up once, on Awake or on the first Init. Bars are shown
 * and their colliders switched per ToolBarType; the bottom bar's buttons are pressed through the
 * On* methods that the scene's buttons call.
 */
using EscapeSystem;
using GameExtention;
using UnityEngine;

namespace UI
{
    public class UIToolBar : BaseObject
    {
        [SerializeField]
        UITopbar topbar;
        [SerializeField]
        UIBottombar bottombar;
        /// <summary>
        /// 矢印の動作
        /// </summary>
        [SerializeField]
        ArrowActionType arrowaction = ArrowActionType.None;
        /// <summary>
        /// 広告削除後の下のバーの表示オフセットy
        /// </summary>
        [SerializeField]
        float adremove_height = 0f;

        UIBottombar.ArrowObj.ArrowEvent bgmove_event;
        bool isinit;

        public UITopbar Topbar { get { return topbar; } }
        public UIBottombar Bottombar { get { return bottombar; } }
        public ArrowActionType GetArrowActionType { get { return arrowaction; } }

        void Awake()
        {
            Init();
        }

        public void Init()
        {
            if (isinit)
            {
                return;
            }
            isinit = true;

            if (topbar == null)
            {
                topbar = CacheTransform.GetComponentInChildren<UITopbar>(true);
            }
            if (bottombar == null)
            {
                bottombar = CacheTransform.GetComponentInChildren<UIBottombar>(true);
            }
            topbar.Init();
            bottombar.Init();

            if (IAPExtention.GetRemoveAdsFlug())
            {
                AdRemoveToolbar();
            }
        }

        /// <summary>
        /// 背景移動後のイベント設定
        /// </summary>
        public void SetBgMoveDelegate(UIBottombar.ArrowObj.ArrowEvent callback)
        {
            bgmove_event = callback;
        }

        /// <summary>
        /// 背景アップを閉じるイベント設定
        /// </summary>
        public void SetBgUpCloseEvent(EventDelegate.Callback callback)
        {
            bottombar.BgUpClose.SetEvent(callback);
        }

        /// <summary>
        /// 今の背景からロケーションを設定し、背景移動後のイベントを呼ぶ
        /// </summary>
        public void SetLocation()
        {
            BgObjManager bgobj = Singleton<BaseGameManager>.Instance.GetBgObj;
            MovedLocation(bgobj.GetBgTag);
            SetLocation(bgobj.GetLocationName);

            if (bgmove_event != null)
            {
                bgmove_event(topbar.BgTagLabel);
            }
        }

        /// <summary>
        /// 場所の名前を設定
        /// </summary>
        public void SetLocation(string location)
        {
            topbar.BgNameLabel = location;
        }

        /// <summary>
        /// 移動先のタグを設定
        /// </summary>
        public void MovedLocation(string bgtag)
        {
            topbar.BgTagLabel = bgtag;
        }

        /// <summary>
        /// バーの表示
        /// </summary>
        public void IsToolBarActive(ToolBarType type, bool isactive)
        {
            if (type.HasFlag(ToolBarType.Top))
                topbar.IsActive = isactive;
            if (type.HasFlag(ToolBarType.Bottom))
                bottombar.IsActive = isactive;
        }

        /// <summary>
        /// バーのcollider on/off
        /// </summary>
        public void IsToolBarCollActive(ToolBarType type, bool isactive)
        {
            if (type.HasFlag(ToolBarType.Top))
                topbar.IsCollActive(isactive);
            if (type.HasFlag(ToolBarType.Bottom))
                bottombar.IsCollActive(isactive);
        }

        /// <summary>
        /// 矢印の表示を切り替える(矢印の動作があり、閉じるボタンが出ていない時だけ表示)
        /// </summary>
        public void BottombarActiveSwitch()
        {
            bool isarrow = arrowaction != ArrowActionType.None && !bottombar.UpClose.IsActive && !bottombar.BgUpClose.IsActive;
            bottombar.LeftArrow.IsActive = isarrow;
            bottombar.RightArrow.IsActive = isarrow;
        }

        /// <summary>
        /// 広告削除時(下の広告の分を詰める)
        /// </summary>
        public void AdRemoveToolbar()
        {
            if (bottombar.GetComponent<UIAnchor>() != null)
            {
                bottombar.AnchorHeight = adremove_height;
            }
        }

        // ボタンから呼ばれる
        public void OnLeftArrow()
        {
            bottombar.LeftArrow.EventExecute(topbar.BgTagLabel);
        }

        public void OnRightArrow()
        {
            bottombar.RightArrow.EventExecute(topbar.BgTagLabel);
        }

        public void OnUpClose()
        {
            bottombar.UpClose.EventExecute();
        }

        public void OnBgUpClose()
        {
            bottombar.BgUpClose.EventExecute();
        }
    }
}
