// Stand-in for NGUI's UITweener, TweenAlpha, TweenPosition and EventDelegate: values moved over the virtual clock, finish callbacks fired.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();
}

// An enabled tween waits its delay, then moves its factor towards the end of its direction by deltaTime / duration
// each frame and applies the value; at the end it disables itself and calls onFinished in order.
public abstract class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 1f;
    public List<EventDelegate.Callback> onFinished = new List<EventDelegate.Callback>();

    float factor, waited;
    bool forward = true;

    public float tweenFactor { get => factor; set => Sample(factor = Mathf.Clamp01(value), false); }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        onFinished.Clear();
        onFinished.Add(del);
    }

    public void PlayForward() => Play(true);

    // Plays on from the current factor towards 1 (forward) or 0.
    public void Play(bool forward)
    {
        this.forward = forward;
        waited = 0f;
        enabled = true;
    }

    public void ResetToBeginning()
    {
        factor = forward ? 0f : 1f;
        Sample(factor, false);
    }

    void Update()
    {
        if (waited < delay)
        {
            waited += Time.deltaTime;
            return;
        }
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        factor = Mathf.Clamp01(factor + (forward ? step : -step));
        bool finished = forward ? factor >= 1f : factor <= 0f;
        Sample(factor, finished);
        if (!finished) return;
        enabled = false;
        foreach (var callback in onFinished.ToArray()) callback();
    }

    public void Sample(float factor, bool isFinished) => OnUpdate(factor, isFinished);

    protected abstract void OnUpdate(float factor, bool isFinished);
}

// The alpha of the UIWidget on the same object, else of its SpriteRenderer's colour.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        get
        {
            var widget = GetComponent<UIWidget>();
            if (widget != null) return widget.alpha;
            var sprite = GetComponent<SpriteRenderer>();
            return sprite != null ? sprite.color.a : 1f;
        }
        set
        {
            var widget = GetComponent<UIWidget>();
            var sprite = GetComponent<SpriteRenderer>();
            if (widget != null) widget.alpha = value;
            else if (sprite != null) sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, value);
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) => value = from + (to - from) * factor;
}

// The local position of the object.
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Transform cachedTransform => transform;
    public Vector3 value { get => transform.localPosition; set => transform.localPosition = value; }

    protected override void OnUpdate(float factor, bool isFinished) => value = from + (to - from) * factor;

    // Adds or reuses the object's TweenPosition (keeping its finish callbacks) and plays it from where the object is to pos.
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        var comp = go.GetComponent<TweenPosition>();
        if (comp == null) comp = go.AddComponent<TweenPosition>();
        comp.from = comp.value;
        comp.to = pos;
        comp.duration = duration;
        comp.tweenFactor = 0f;
        comp.Play(true);
        return comp;
    }
}
