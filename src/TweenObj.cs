/*
 * Tweens its object's local position, rotation, scale, alpha and colour over duration seconds.
 * Init takes the current state as the start; Play(types, true) moves the chosen properties from
 * the start to their targets, Play(types, false) back, and onFinished fires at the end.
 */
using GameExtention.TweenObjExtention;
using UnityEngine;
using UnityEngine.Events;

public class TweenObj : MonoBehaviour
{
    /// <summary>
    /// A duration of zero or less makes the first Update jump straight to the end.
    /// </summary>
    [SerializeField] private float duration = 1f;
    /// <summary>
    /// The targets are local to the parent; rotation is given in Euler degrees and lerped per axis.
    /// </summary>
    [SerializeField] private Vector3 position;
    [SerializeField] private Vector3 rotation;
    [SerializeField] private Vector3 scale = Vector3.one;
    [SerializeField, MyRange(0f, 1f)] private float alpha;
    [SerializeField] private Color color = Color.white;
    public UnityEvent onFinished = new UnityEvent();

    private SpriteRenderer sprite;
    private Vector3 startpos, startrot, startscale;
    private Color startcolor;
    private TweenerType types;
    private bool forward;
    private float elapsed;
    private bool isplay;

    /// <summary>
    /// Init must run before Play, since Sample lerps from the start values saved here; it also
    /// halts a tween in progress.
    /// </summary>
    public void Init()
    {
        isplay = false;
        sprite = GetComponent<SpriteRenderer>();
        startpos = transform.localPosition;
        startrot = transform.localRotation.eulerAngles;
        startscale = transform.localScale;
        if (sprite != null)
            startcolor = sprite.color;
    }

    /// <summary>
    /// Play only records the request and Update does the work; calling it again restarts from zero,
    /// and a backward run starts at the targets.
    /// </summary>
    public void Play(TweenerType type, bool isforward)
    {
        types = type;
        forward = isforward;
        elapsed = 0f;
        isplay = true;
    }

    void Update()
    {
        if (!isplay)
            return;
        elapsed += Time.deltaTime;
        // For duration 2 and elapsed 0.5, t is 0.25: forward samples 0.25, backward samples 0.75.
        float t = duration > 0f ? Mathf.Min(elapsed / duration, 1f) : 1f;
        Sample(forward ? t : 1f - t);
        if (t >= 1f)
        {
            // isplay is cleared before onFinished so that a listener can call Play and start a new
            // run.
            isplay = false;
            onFinished.Invoke();
        }
    }

    private void Sample(float f)
    {
        if ((types & TweenerType.Position) != 0)
            transform.localPosition = Vector3.Lerp(startpos, position, f);
        // Euler angles are lerped rather than quaternions, so going from 0 to 270 turns 270
        // degrees instead of -90.
        if ((types & TweenerType.Rotation) != 0)
            transform.localRotation = Quaternion.Euler(Vector3.Lerp(startrot, rotation, f));
        if ((types & TweenerType.Scale) != 0)
            transform.localScale = Vector3.Lerp(startscale, scale, f);
        // Without a SpriteRenderer only the transform flags apply; Color and Alpha are ignored.
        if (sprite == null)
            return;
        Color c = sprite.color;
        if ((types & TweenerType.Color) != 0)
            c = new Color(Mathf.Lerp(startcolor.r, color.r, f), Mathf.Lerp(startcolor.g, color.g, f), Mathf.Lerp(startcolor.b, color.b, f), c.a);
        if ((types & TweenerType.Alpha) != 0)
            c.a = Mathf.Lerp(startcolor.a, alpha, f);
        sprite.color = c;
    }
}
