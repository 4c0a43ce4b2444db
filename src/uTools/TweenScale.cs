/*
 * Tweens a GameObject's local scale. Begin sets up the component it gets from Tweener.Begin with
 * end points and timing. OnUpdate then blends from and to by a factor and writes each result
 * through value into the cached Transform's localScale.
 */
using UnityEngine;

namespace uTools {
	[AddComponentMenu( "uTools/uTweenScale" )]
	public class TweenScale : Tween<Vector3> {
        private Vector3 mValue;
        private Transform mTransform;

        public TweenScale()
        {
			this.mTransform                 = null;

		}

        private Transform cachedTransform
        {
            get
            {
                if (mTransform == null) mTransform = transform;
                return mTransform;
            }
        }
        public override Vector3 value {
			get { return mValue;}
			
			set {
                mValue = value;
                // ローカル座標 X Y Z
                cachedTransform.localScale = value;
            }
		}

		protected override void OnUpdate( float factor, bool isFinished ) {
			// Linear blend: with from (1,1,1) and to (3,3,3), a factor of 0.5 gives (2,2,2).
			value = from + factor * ( to - from );
		}

		public static TweenScale Begin( GameObject go, Vector3 from, Vector3 to, float duration = 1.0f, float delay = 0.0f ) {
			TweenScale	comp		= Tweener.Begin<TweenScale>( go, duration );

			comp.value				= from;
			comp.from				= from;
			comp.to					= to;
			comp.duration			= duration;
			comp.delay				= delay;

			// A zero or negative duration samples factor 1 at once as finished, then disables the
			// tween.
			if( duration <= 0.0f ) {
				comp.Sample( 1.0f, true );
				comp.enabled		= false;
			}

			return	comp;
		}

    }
}
