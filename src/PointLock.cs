/*
 * Sliding-lever lock: each tap moves a lever to its next stop, taken from that lever's Transform
 * list, and reports all lever positions as one string. levers[i] pairs with targets[i]. OnLever
 * sets the destination and start time, and Update lerps every lever flagged IsMove toward it over
 * interval seconds.
 */
using UnityEngine;
using Malee;

public class PointLock : MonoBehaviour
{
    [SerializeField]
    [MyRange(0f, 1f)] private float interval;
    [SerializeField]
    [Reorderable]
    private PointLeverList levers;
    [System.Serializable]
    public class PointLeverList : ReorderableArray<PointLever>
    {
    }
    [SerializeField]
    [Reorderable]
    private TransformLists targets;
    [System.Serializable]
    public class TransformLists : ReorderableArray<TransformChild>
    {
    }
    [System.Serializable]
    public class TransformChild
    {
        [Reorderable]
        public StageExtension.TransformList t_list;
    }

    /// <summary>
    /// starttime and target are single fields shared by all levers; they hold the values from the
    /// latest tap.
    /// </summary>
    private float starttime;
    private Vector3 target;

    //===============================================================================
    public bool IsAnswer { get; set; }

    private void Update()
    {
        for (int i = 0; i < levers.Count; i++)
        {
            if (levers[i].IsMove)
            {
                float diff = Time.realtimeSinceStartup - starttime;
                if (diff <= interval)
                    levers[i].Position = Vector3.Lerp(levers[i].Position, target, diff / interval);
                else
                {
                    levers[i].Position = target;
                    levers[i].IsMove = false;
                }
            }
        }
    }

    public void OnLever(int index)
    {
        if (IsAnswer) return;

        AudioController.Play("lock_btn");
        if (levers[index].IsMove) return;

        // Wraps after the last stop, so with three stops Count goes 0, 1, 2, 0.
        levers[index].Count = levers[index].Count >= targets[index].t_list.Count - 1 ? 0 : levers[index].Count + 1;
        target = targets[index].t_list[levers[index].Count].position;
        // Only the lever's own axis follows the stop: a horizontal lever keeps its current y, and
        // a vertical one keeps its current x.
        if (levers[index].direction == PointLever.Direction.HORIZONTAL) target.y = levers[index].Position.y;
        else target.x = levers[index].Position.x;
        starttime = Time.realtimeSinceStartup;
        levers[index].IsMove = true;

        if (OnCheck != null)
            OnCheck(CountJoint());
    }

    /// <summary>
    /// Joins each lever's Count in lever order through PublicMethod.StringBuild.
    /// </summary>
    private string CountJoint()
    {
        string joint = string.Empty;
        for (int i = 0; i < levers.Count; i++)
        {
            joint = PublicMethod.StringBuild(joint, levers[i].Count);
        }

        return joint;
    }

    public event StageExtension.PushedKeyCheckToString OnCheck;
}
