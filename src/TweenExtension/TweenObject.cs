/*
 * A stage object moved by the NGUI tweens on it: PlayForward plays them all, IsActive shows or
 * hides the object and IsColl switches its collider.
 */
using UnityEngine;

namespace TweenExtension
{
    public class TweenObject : MonoBehaviour
    {
        public bool IsActive
        {
            set { gameObject.SetActive(value); }
        }

        public bool IsColl
        {
            get
            {
                var coll = GetComponent<Collider2D>();
                return coll != null && coll.enabled;
            }
            set
            {
                var coll = GetComponent<Collider2D>();
                if (coll != null)
                    coll.enabled = value;
            }
        }

        public void PlayForward()
        {
            var tweens = GetComponents<UITweener>();
            for (int i = 0; i < tweens.Length; i++)
            {
                tweens[i].PlayForward();
            }
        }
    }
}
