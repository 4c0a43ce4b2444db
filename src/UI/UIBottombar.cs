/*
 * Holds the bottom bar's left and right arrows, two close buttons, a joystick and a back button,
 * and exposes them to other code. Each arrow keeps one callback that runs only when something
 * calls its EventExecute. Init hides both close buttons and collects the Collider2D components
 * found under the bar, so IsCollActive can switch all of the bar's touch input on or off at once.
 * AnchorHeight moves the bar vertically by rewriting the UIAnchor pixel offset and forcing an
 * anchor update.
 */
using GameExtention;
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

namespace UI
{
    public class UIBottombar : BaseObject
    {
        /// <summary>
        /// Marked as flags so All, which is Left|Right (0x3), passes both HasFlag checks in
        /// IsArrowActive.
        /// </summary>
        [Flags]
        public enum ArrowType
        {
            Left = (1 << 0), // 0x1
            Right = (1 << 1), // 0x2
            All = Left|Right,
        }

        [Serializable]
        public class ArrowObj
        {
            [SerializeField]
            UIBasicSprite _arrow;

            ArrowEvent _arrow_event;

            public delegate void ArrowEvent(string bgtag);


            // 矢印のTransform
            public Transform CachedTransform { get { return _arrow.cachedTransform; } }

            /// <summary>
            /// 表示フラグ
            /// </summary>
            public bool IsActive
            {
                get { return _arrow.cachedGameObject.activeSelf; }
                set { _arrow.SetActive(value); }
            }
            /// <summary>
            /// イベント設定
            /// </summary>
            /// <param name="callback"></param>
            public void SetEvent(ArrowEvent callback)
            {
                // A null callback is ignored and the previous one stays; a non-null one replaces
                // it, because only one callback is held.
                if (callback != null)
                    _arrow_event = callback;
            }

            /// <summary>
            /// イベント実行
            /// </summary>
            public void EventExecute(string bgtag)
            {
                if (_arrow_event != null)
                    _arrow_event(bgtag);
            }

            /// <summary>
            /// 表示設定
            /// </summary>
            /// <param name="iscolor"></param>
            /// <param name="value"></param>
            public void SetActive(bool iscolor, bool value)
            {
                MyExtention.SetActive(_arrow, iscolor, value);
            }

            public void Init()
            {
            
            }
        }


        /// <summary>
        /// left arrow
        /// </summary>
        [SerializeField]ArrowObj left;
        /// <summary>
        /// right arrow
        /// </summary>
        [SerializeField]ArrowObj right;
        /// <summary>
        /// 上に上げた後の終了イベント
        /// </summary>
        [SerializeField]ButtonObj upclose;
        /// <summary>
        /// 上に上げた後の背景終了イベント
        /// </summary>
        [SerializeField]ButtonObj bgupclose;
        /// <summary>
        /// ジョイステック
        /// </summary>
        [SerializeField] UIJoyStick joystick;
        /// <summary>
        /// Fetched lazily by AnchorHeight on first use.
        /// </summary>
        UIAnchor anchor;
        public UIButtonObj back;

        /// <summary>
        /// Filled by Init. Calling Init again appends the same colliders a second time, which
        /// doesn't change what IsCollActive does.
        /// </summary>
        List<Collider2D> colls = new List<Collider2D>();

        public ArrowObj LeftArrow{get{return left;}}
        public ArrowObj RightArrow { get { return right; } }
        public ButtonObj UpClose { get { return upclose; } }
        public ButtonObj BgUpClose { get { return bgupclose;} }
        public UIJoyStick JoyStick { get { return joystick; } }


        /// <summary>
        /// 表示オフセットy取得/設定
        /// </summary>
        public float AnchorHeight
        {
            get
            {
                if (anchor == null)
                    anchor = CacheGameObject.GetComponent<UIAnchor>();
                return anchor.pixelOffset.y;
            }
            set
            {
                if (anchor == null)
                    anchor = CacheGameObject.GetComponent<UIAnchor>();

                // pixelOffset is a struct value, so it is copied, changed and assigned back;
                // setting .y on the property directly would not compile.
                Vector2 offset = anchor.pixelOffset;
                offset.y = value;
                anchor.pixelOffset = offset;
                
                // runOnlyOnce is cleared only around the forced AnchorUpdate and set back to true
                // afterwards, so the anchor stays in run-once mode once the new offset has been
                // applied.
                anchor.runOnlyOnce = false;
                anchor.AnchorUpdate();
                anchor.runOnlyOnce = true;
            }
        }

        public void Init()
        {
            UpClose.SetActive(false, false);
            bgupclose.SetActive(false, false);

            // Until Init has run this list is empty and IsCollActive has no effect.
            List<Collider2D> allchilds = CacheTransform.GetAllChildren<Collider2D>(true);
            allchilds.ForEach((child) =>
            {
                colls.Add(child);
            });
        }

        /// <summary>
        /// 矢印表示
        /// </summary>
        /// <param name="type"></param>
        /// <param name="isactive"></param>
        public void IsArrowActive(ArrowType type, bool isactive)
        {
            // Both checks are independent, so ArrowType.All shows or hides both arrows. The first
            // argument is always false here.
            if (type.HasFlag(ArrowType.Left))
                left.SetActive(false,isactive);
            if (type.HasFlag(ArrowType.Right))
                right.SetActive(false, isactive);
        }

        /// <summary>
        /// collider off
        /// </summary>
        public void IsCollActive(bool IsActive)
        {
            // Applies to every collider collected by Init, including those of the arrows and
            // buttons.
            for (int i = 0; i < colls.Count; i++)
            {
                colls[i].enabled = IsActive;
            }
        }
    }
}
