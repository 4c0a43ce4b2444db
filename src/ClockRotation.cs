/*
 * Turns a set of dials, each holding a value from 0 to 11. A tap advances the dial's value and
 * rotates the dial 30° clockwise per step over about 0.1 s. Game events are locked and the dial's
 * collider is off while the dial turns. The values are then passed to OnCheck.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Malee;
using StageExtension;


public class ClockRotation : MonoBehaviour 
{
    [SerializeField]
    [Reorderable]
    private BgObjEventList handles;

    [SerializeField]
    [Reorderable]
    private BgObjEventList buttons;

    /// <summary>
    /// One value per handle, sharing its index. The starting values come from the serialized list.
    /// </summary>
    [SerializeField]
    private List<int> values;

    public event PushedKeyCheck OnCheck;

    public bool IsAnswer
    {
       set;

        get;
    }

    public void OnHandlesTap(int index)
    {
        if(IsAnswer)  return;
        AudioController.Play("lock_btn");

        CoroutineCommon.Start(IRotation(index));
    }

    private IEnumerator IRotation(int index)
    {
        // The event lock and the disabled collider keep other input and repeat taps out until the
        // rotation finishes.
        Singleton<BaseGameManager>.Instance.EventLock(true);
        handles[index].IsColl = false;

        float starttime = Time.realtimeSinceStartup;
        float diff      = Time.realtimeSinceStartup - starttime;
        float interval  = 0.1f;
        // The value wraps 11 → 0. For example, value 3 gives a target of -90°.
        values[index] = values[index] >= 11 ? 0 : values[index] + 1;
        Quaternion target = Quaternion.Euler(0,0,(-30)*values[index]);

        while(diff <= interval)
        {
            handles[index].LocalRotation  = Quaternion.Lerp(handles[index].LocalRotation,target,diff/interval); 
            
            yield return null;
            diff = Time.realtimeSinceStartup - starttime;
        }
        yield return null;

        // Notification comes before the final snap. If a handler sets IsAnswer, the collider stays
        // off.
        if(this.OnCheck != null)
        {
            this.OnCheck(this.values);
        }

        handles[index].LocalRotation = target;
        
        if(!IsAnswer)
        {
            handles[index].IsColl = true;
        }

        Singleton<BaseGameManager>.Instance.EventLock(false);

    }

    /// <summary>
    /// Disables the colliders of buttons only; the handles keep theirs.
    /// </summary>
    public void CollDisable()
    {
        for(int j = 0; j < this.buttons.Count; j++)
        {
            this.buttons[j].IsColl = false;
        }
    }
}
