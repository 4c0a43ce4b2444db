/*
 * Wraps a sprite button that has an OnEvent action raised by EventExecute, along with properties
 * for its color and its Collider2D. IsGrayScale ties these together: true disables the collider so
 * the button can't be pressed and passes false to the sprite's SetActive, and false restores both.
 */
using System;
using UI;
using UnityEngine;

namespace UI
{
    public class UIButtonObj :BodyBase
    {
        /// <summary>
        /// Event
        /// </summary>
        public event Action OnEvent;

        [SerializeField]
        UIBasicSprite button;

        // collider
        Collider2D coll2d;

        /// <summary>
        /// DistroyEvent
        /// </summary>
        void OnDestroy()
        {
            // The handlers are cleared only when body, which comes from BodyBase, is set.
            if (body == null)
                return;

            OnEvent = null;
        }

        bool isgrayscale;
        /// <summary>
        /// エフェクトの状態を取得/設定
        /// </summary>
        public bool IsGrayScale 
        {
            get {return isgrayscale;}
            set 
            {
                isgrayscale = value;
                // The collider follows the opposite of the gray state, so a grayed button stops
                // receiving clicks.
                IsColl2D = !isgrayscale;
                button.SetActive( true, !isgrayscale);

                
            }
        }

        /// <summary>
        /// collider状態を取得/設定
        /// </summary>
        public bool IsColl2D 
        { 
            get
            {
                // The collider is looked up on the sprite on first use. If it has none, the getter
                // reports false and the setter does nothing.
                if(coll2d == null)
                    coll2d = button.GetComponent<Collider2D>();
                return coll2d != null ? coll2d.enabled : false;
            }
            set 
            {
                if(coll2d == null)
                    coll2d = button.GetComponent<Collider2D>();

                if(coll2d != null)
                    coll2d.enabled = value;
            }
        }

        /// <summary>
        /// 色の変更
        /// </summary>
        public Color color
        {
            get { return button.color; }
            set { button.color = value; }
        }

        /// <summary>
        /// 外部クリック
        /// </summary>
        public void EventExecute()
        {
            if(OnEvent != null)
                OnEvent();
        }
    }
}
