/*
 * Moves the object over a set time from where it is when enabled to a target Transform's current
 * position, either linearly or shaped by an AnimationCurve. OnEnable records the start point and
 * start time, and Update lerps each frame. At the end the object snaps to the target, the
 * AddEventDelegate completion event fires and the component disables itself, so re-enabling it
 * restarts the move.
 */
using UnityEngine;

/// <summary>
/// オブジェクトを動かしたい
/// </summary>
[RequireComponent(typeof(AddEventDelegate))]
public class ObjectLiner : MonoBehaviour
{
    /// <summary>
    /// 動かす形
    /// </summary>
    public enum AnimationTyoe
    {
        /// <summary>
        /// 定速移動
        /// </summary>
        Constant,
        /// <summary>
        /// カーブに添って
        /// </summary>
        Curve,
    }
    public AnimationTyoe type;

    /// <summary>
    /// 目標にする座標
    /// </summary>
    [SerializeField]
    Transform target_obj;
    
    /// <summary>
    /// 時間
    /// </summary>
    [SerializeField]
    float time;

    /// <summary>
    /// 移動するカーブ
    /// </summary>
    [SerializeField]
    AnimationCurve curve;

    /// <summary>
    /// 終了イベント
    /// </summary>
    [SerializeField]
    AddEventDelegate completed_event;

    /// <summary>
    /// 開始時間
    /// </summary>
    float starttime;

    /// <summary>
    /// 開始座標
    /// </summary>
    Vector3 start;

    /// <summary>
    /// 自身のTransフォーム
    /// </summary>
    Transform this_obj;

	void OnEnable ()
    {
        this_obj = transform;

        // A time of zero or less jumps straight to the target and disables the component without
        // firing the completion event.
        if (time <= 0.0f)
        {
            this_obj.position = target_obj.position;
            enabled = false;
            return;
        }
        if (completed_event == null)
        {
            completed_event = GetComponent<AddEventDelegate>();
        }

        starttime = Time.timeSinceLevelLoad;
        start = this_obj.position;
    }

	void Update ()
    {
        // The target position is read every frame, so a moving target is followed. For example,
        // time 2 with 1 s elapsed gives t = 0.5, halfway.
        float diff = Time.timeSinceLevelLoad - starttime;
        float t = diff / time;

        if (t >= 1.0f)
        {
            this_obj.position = target_obj.position;
            if (completed_event != null)
            {
                completed_event.StartEvent();
            }
            enabled = false;
            return;
        }

        if (type == AnimationTyoe.Constant)
        {
            this_obj.position = Vector3.Lerp(start, target_obj.position, t);
        }
        else if (type == AnimationTyoe.Curve)
        {
            // Vector3.Lerp clamps ct to the 0 to 1 range, so curve values outside that range hold
            // at the start or at the target.
            float ct = curve.Evaluate(t);
            this_obj.position = Vector3.Lerp(start, target_obj.position, ct);
        }
	}

    void OnDrawGizmosSelected()
    {
        if (this_obj == null)
            return;

        Gizmos.DrawSphere(target_obj.position, 0.1f);
        Gizmos.DrawSphere(start, 0.1f);
        Gizmos.DrawLine(start, target_obj.position);
    }
}
