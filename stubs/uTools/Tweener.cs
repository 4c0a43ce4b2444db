// Stand-in for uTools' Tweener and Tween<T>, the base of src/uTools/TweenScale.cs: a factor moved over the virtual clock.
using UnityEngine;

namespace uTools
{
    // Enabled, it waits delay seconds, then samples factor (time - delay) / duration each frame, and at 1 it
    // samples as finished and disables itself.
    public abstract class Tweener : MonoBehaviour
    {
        public float duration = 1f;
        public float delay;

        float elapsed;

        // Adds or reuses the object's T and plays it from the start.
        public static T Begin<T>(GameObject go, float duration) where T : Tweener
        {
            T comp = go.GetComponent<T>();
            if (comp == null) comp = go.AddComponent<T>();
            comp.duration = duration;
            comp.elapsed = 0f;
            comp.enabled = true;
            return comp;
        }

        void Update()
        {
            elapsed += Time.deltaTime;
            if (elapsed < delay) return;
            float factor = duration > 0f ? Mathf.Clamp01((elapsed - delay) / duration) : 1f;
            Sample(factor, factor >= 1f);
            if (factor >= 1f) enabled = false;
        }

        public void Sample(float factor, bool isFinished) => OnUpdate(factor, isFinished);

        protected abstract void OnUpdate(float factor, bool isFinished);
    }

    public abstract class Tween<T> : Tweener
    {
        public T from;
        public T to;

        public abstract T value { get; set; }
    }
}
