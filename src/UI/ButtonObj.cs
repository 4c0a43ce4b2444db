/*
 * Wraps one serialized UI sprite as a button. Visibility, collider and tint all go straight to the
 * sprite. A single callback chain is stored: owners wire handlers with SetEvent or AddEvent, then
 * call EventExecute when the button is used.
 */
using UnityEngine;
using System;

namespace UI
{
    [Serializable]
    public class ButtonObj
    {
        [SerializeField]
        private UIBasicSprite button;

        /// <summary>
        /// Stays null until SetEvent or AddEvent assigns it; EventExecute skips the call while it
        /// is null.
        /// </summary>
        private EventDelegate.Callback callback;

        public bool IsActive
        {
            get
            {
                return button.cachedGameObject.activeSelf;
            }

            set
            {
                button.SetActive(value);
            }
        }

        /// <summary>
        /// The collider state is set before both flags are passed on to the sprite's two-argument
        /// SetActive.
        /// </summary>
        public void SetActive(bool iscolor,bool value)
        {
            IsColl2D = value;

            button.SetActive(iscolor,value);
        }

        /// <summary>
        /// Looked up lazily on the sprite and then cached. If the sprite has no Collider2D it stays
        /// null, so IsColl2D reads false and writes are ignored.
        /// </summary>
        private Collider2D coll2d;

        public bool IsColl2D
        {
            get
            {
                if (coll2d == null)
                {
                    coll2d = button.GetComponent<Collider2D>();
                }

                return coll2d == null ? false : coll2d.enabled;
            }

            set
            {
                if (coll2d == null)
                {
                    coll2d = button.GetComponent<Collider2D>();
                }

                if (coll2d != null)
                {
                    coll2d.enabled = value;
                }
            }
        }

        public Color color { get { return button.color; } set { button.color = value; } }

        #region setevent

        public void SetEvent(EventDelegate.Callback _callback)
        {
            // Wrapping the handler in a new lambda replaces any earlier chain. Only this handler,
            // plus any added later with AddEvent, will fire.
            callback = () => { _callback(); };
        }

        public void AddEvent(EventDelegate.Callback _callback)
        {
            // Appends to the chain; on a null callback this simply stores the handler.
            callback += _callback;
        }

        /// <summary>
        /// ボタンイベントの実行
        /// </summary>
        public void EventExecute()
        {
            if (callback != null)
            {
                callback();
            }
        }
        #endregion
    }
}
