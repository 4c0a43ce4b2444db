/*
 * Dial lock whose buttons each turn in rotecount steps when tapped. OnButtonTap advances the step
 * count and turns off the button's collider, which marks the button as turning. Update then lerps
 * its rotation toward the step angle over interval seconds and re-enables the collider. With
 * oktype NONE every tap reports pushkeys to OnCheck; with ON only OnOK does. IsRotation is true
 * while a turn is running.
 */
using UnityEngine;
using System.Collections.Generic;
using StageExtension;
using EscapeSystem;

public class RotationLock : MonoBehaviour
{
    [SerializeField]
    private OKType oktype = OKType.NONE;
    [SerializeField]
    [Malee.Reorderable]
    private BgObjEventList buttons;
    [SerializeField]
    private int rotecount = 4;
    [SerializeField]
    private float interval = 0.1f;

    private List<float> starttimes = new List<float>();
    private List<int> pushkeys = new List<int>();

    public enum OKType
    {
        NONE,
        ON,
    }

    //===============================================================================
    public bool IsRotation { get; private set; }
    public bool IsAnswer { get; set; }

    /// <summary>
    /// starttimes and pushkeys get one entry per button, so buttons must be assigned before Awake.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            starttimes.Add(0.0f);
            pushkeys.Add(0);
        }
    }

    public void OnButtonTap(int index)
    {
        if (IsAnswer) return;

        IsRotation = true;
        AudioController.Play("lock_btn");
        buttons[index].IsColl = false;
        starttimes[index] = Time.realtimeSinceStartup;

        if (SingletonMonoBehaviour<AudioController>.Instance != null) AudioController.Play("lock_btn");
        // With rotecount 4 the value cycles 0, 1, 2, 3, 0, and the matching angle is -90 degrees
        // per step.
        pushkeys[index] = pushkeys[index] >= rotecount - 1 ? 0 : pushkeys[index] + 1;

        if (OnCheck != null && oktype == OKType.NONE)
            OnCheck(pushkeys);
    }

    public void OnOK()
    {
        if (IsAnswer) return;

        if (OnCheck != null && oktype == OKType.ON)
            OnCheck(pushkeys);
    }

    private void Update()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            if (!buttons[i].IsColl)
            {
                float diff = Time.realtimeSinceStartup - starttimes[i];
                Quaternion target = Quaternion.Euler(0, 0, pushkeys[i] * (-360 / rotecount));

                if (diff >= interval)
                {
                    buttons[i].LocalRotation = target;
                    buttons[i].IsColl = true;
                    // IsRotation is one flag for all buttons, so it shows the state of whichever
                    // button Update handled last.
                    IsRotation = false;
                }
                else
                {
                    buttons[i].LocalRotation = Quaternion.Lerp(buttons[i].LocalRotation,
                        target, (diff / interval));

                    IsRotation = true;
                }
            }
        }
    }

    public event StageExtension.PushedKeyCheck OnCheck;
}
