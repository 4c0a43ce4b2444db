/*
 * Drives a three-hand clock puzzle. pushcounts holds the hour (0–11), minute and second positions.
 * Each tap advances one count and plays a sound. The tap then starts IRote, which animates the
 * hand for about 0.1 s of real time and nudges the neighbouring hand. IRote also carries a full 60
 * minutes or 60 seconds over into the next count and finally reports pushcounts to OnCheck.
 * isrotation blocks new taps until that coroutine finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Malee;
using StageExtension;

public class ClockHandRotation : MonoBehaviour 
{

    [SerializeField]
    [Reorderable]
    private BgObjEventList hands;

    /// <summary>
    /// Index 0 holds hours, 1 minutes and 2 seconds. The constructor sets all three to 0.
    /// </summary>
    private List<int> pushcounts;

    /// <summary>
    /// These running totals of added minutes and seconds drive the carry in IRote.
    /// </summary>
    private int mincount;
    private int secocount;

    private bool isrotation;

    public bool IsAnswer
    {
        get; set;
    }

    public event PushedKeyCheck OnCheck;
    public ClockHandRotation()
    {
        List<int> list = new List<int>();
        list.Add(0);
        list.Add(0);
        list.Add(0);
        this.pushcounts = list;
    }

    private void Awake()
    {
        this.mincount = this.pushcounts[1];
    }

    public void OnHourTap()
    {
        if(IsAnswer || isrotation) return;
        isrotation = true;
        this.pushcounts[0] = this.pushcounts[0] >= 11 ? 0 : this.pushcounts[0] + 1;
        if(SingletonMonoBehaviour<AudioController>.Instance != null)
        {
            AudioController.Play("btn");
        }
        StartCoroutine(IRote(0,0));
    }

    public void OnMinuteTap(int addmin)
    {
        if(IsAnswer || isrotation) return;
        isrotation = true;
        int num = this.pushcounts[1] + addmin;
        // Wraps past 60 by subtracting 60 once; for example, 55 + 10 gives 5.
        this.pushcounts[1] = num >= 60 ? num - 60 : num;
        mincount += addmin;
        if(SingletonMonoBehaviour<AudioController>.Instance != null)
        {
            AudioController.Play("btn");
        }
        StartCoroutine(IRote(1,addmin));
    }

    public void OnSecondTap(int addsecond)
    {
        if(IsAnswer || isrotation) return;
        isrotation = true;
        int num = this.pushcounts[2] + addsecond;
        this.pushcounts[2] = num >= 60 ? num - 60 : num;
        if(SingletonMonoBehaviour<AudioController>.Instance != null)
        {
            AudioController.Play("btn");
        }
        secocount += addsecond;
        StartCoroutine(IRote(2,addsecond));
    }

    private IEnumerator IRote(int index,int addclock)
    {
        if(SingletonMonoBehaviour<AudioController>.Instance != null)
        {
            AudioController.Play("btn");
        }

        float starttime = Time.realtimeSinceStartup;
        float diff      = Time.realtimeSinceStartup - starttime;
        float interval  = 0.1f;
        // Degrees per step: 30 for the hour hand (12 positions) and 6 for the minute and second
        // hands (60 positions). The negative angle turns the hand clockwise, so hour 3 ends at
        // -90°.
        float rote = (index == 0) ? 30 : 6;
        var target = Quaternion.Euler(0,0,rote*-this.pushcounts[index]);

        var houreuler = hands[0].LocalRotation.eulerAngles;
        // The hour hand moves 0.5° per added minute (30°/60), and the minute hand moves 0.1° per
        // added second (6°/60). Both are measured from the current angle.
        var hourtarget = Quaternion.Euler(0,0,houreuler.z-0.5f*addclock);

        var mineuler = hands[1].LocalRotation.eulerAngles;
        var mintarget = Quaternion.Euler(0,0,mineuler.z-0.1f*addclock);

        // Each frame lerps from the current rotation toward the target with t = diff/interval. The
        // hand is snapped to the exact target after the loop.
        while(diff <= interval)
        {

            if(index == 1)
            {
                hands[0].LocalRotation = Quaternion.Lerp(hands[0].LocalRotation,hourtarget,diff/interval);
            }
            else if(index == 0)
            {
                hands[1].LocalRotation = Quaternion.Lerp(hands[1].LocalRotation,Quaternion.identity,diff/interval);

            }
            hands[index].LocalRotation = Quaternion.Lerp(hands[index].LocalRotation,target,diff/interval);

            yield return null;
            diff = Time.realtimeSinceStartup - starttime;
        }
         hands[index].LocalRotation = target;

        // For example, a mincount of 50 plus 10 reaches 60, which resets it and advances the hour
        // count. Because of the else-if, a seconds carry is handled only in calls without a
        // minutes carry. The carry changes the counts but not the hand rotations here.
        if(mincount >= 60)
        {
            mincount = 0;
            this.pushcounts[0] = this.pushcounts[0] >= 11 ? 0 : this.pushcounts[0] + 1;
        }
        else if(secocount >= 60)
        {
            secocount = 0;
            this.pushcounts[1] = this.pushcounts[1] >= 59 ? 0 : this.pushcounts[1] + 1;
        }

        if(index == 1)
        {
            hands[0].LocalRotation = hourtarget;
        }
        else if(index == 2)
        {
            hands[1].LocalRotation = mintarget;
        }


        // Notification comes before isrotation is cleared, so no tap can change pushcounts while
        // handlers read it.
        if(this.OnCheck != null)
        {
            this.OnCheck(this.pushcounts);
        }
        isrotation = false;
    }
}
