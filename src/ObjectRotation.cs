/*
 * Rotates child objects in steps of 360 / rate degrees on each tap and reports the step count of
 * every object to a callback. Init reads each child's starting z angle into counts. Each tap then
 * runs a short coroutine that advances one count, turns the object and calls the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StageExtension;
using EscapeSystem;

public class ObjectRotation : MonoBehaviour
{
    [SerializeField]
    private Transform rotationobj;
    [SerializeField]
    private int rate = 8; // 45度ずつ回転させるように8分割させているので、4なら90度ずつになる

    private StageExtension.PushedKeyCheck check;
    private List<BgObjEvent> roteobjs;

    private List<int> counts = new List<int>(); // どれだけ回転したかカウントするリスト

    //===============================================================================
    public bool IsAnswer { get; set; }

    public void Init(StageExtension.PushedKeyCheck callback)
    {
        check = callback;
        counts.Clear();
        roteobjs = rotationobj.GetAllChildren<BgObjEvent>(true);

        // The cast applies before the division, so with rate 8 an angle of 90 gives 90 / 45 = 2
        // and a count of (8 - 2) % 8 = 6. That matches the angle -45 * 6 used in IRotation; an
        // angle of 0 gives a count of 0.
        for (int i = 0; i < roteobjs.Count; i++)
        {
            // 今の回転結果を0~7に置き換えて初期の値として設定している
            counts.Add((rate - (int)roteobjs[i].LocalRotation.eulerAngles.z / (360 / rate)) % rate);
        }
    }

    public void OnObjTap(int index)
    {
        if (IsAnswer)
            return;

        StartCoroutine(IRotation(index));
    }

    private IEnumerator IRotation(int index)
    {
        // Taps on this object stay off until the turn ends, and stay off for good once IsAnswer is
        // set.
        roteobjs[index].IsColl = false;
        if (SingletonMonoBehaviour<AudioController>.Instance != null) AudioController.Play("Key_btn");

        float starttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - starttime;
        float interval = 0.1f;
        counts[index] = counts[index] >= rate - 1 ? 0 : counts[index] + 1;

        // Negative angles turn clockwise. 360 / rate is integer division, so a rate that does not
        // divide 360 gives truncated steps.
        Quaternion target = Quaternion.Euler(0, 0, (360 / rate) * -counts[index]);

        while (diff <= interval)
        {
            roteobjs[index].LocalRotation = Quaternion.Lerp(roteobjs[index].LocalRotation,
                target, (diff / interval));

            yield return null;

            diff = Time.realtimeSinceStartup - starttime;
        }

        roteobjs[index].LocalRotation = target;
        if (check != null) check(counts);

        yield return null;

        if (!IsAnswer)
            roteobjs[index].IsColl = true;

        yield break;
    }
}
