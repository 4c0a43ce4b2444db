/*
 * Lock whose needles are turned by buttons: each tap moves the matching needle one of twelve
 * 30-degree steps and reports every step count to OnCheck. While the needle turns, the button
 * shrinks to 0.9 scale and loses its collider. Update lerps the needle over interval seconds, then
 * restores the scale and the collider.
 */
using UnityEngine;
using System.Collections.Generic;
using StageExtension;
using EscapeSystem;

public class RoteLock : MonoBehaviour
{
    [SerializeField]
    private List<Transform> needles;
    [SerializeField]
    private List<BgObjEvent> buttons;
    [SerializeField]
    private float interval;

    [SerializeField]
    private List<int> pushkeys = new List<int>();
    private List<float> starttimes = new List<float>();

    //===============================================================================
    public bool IsAnswer { get; set; }

    private void Awake()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            starttimes.Add(0.0f);
        }
    }

    public void OnButtonTap(int index)
    {
        if (IsAnswer) return;

        AudioController.Play("lock_btn");
        buttons[index].IsColl = false;
        buttons[index].LocalScale = Vector3.one * 0.9f;
        starttimes[index] = Time.realtimeSinceStartup;

        // Values run from 0 to 11 and wrap, so 11 goes to 0. Step 3 points the needle at -90
        // degrees.
        pushkeys[index] = pushkeys[index] >= 11 ? 0 : pushkeys[index] + 1;

        if (OnCheck != null)
            OnCheck(pushkeys);
    }

    private void Update()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            if (!buttons[i].IsColl)
            {
                float diff = Time.realtimeSinceStartup - starttimes[i];
                Quaternion target = Quaternion.Euler(0, 0, pushkeys[i] * -30);

                if (diff >= interval)
                {
                    buttons[i].LocalScale = Vector3.one;
                    buttons[i].IsColl = true;
                    needles[i].localRotation = target;
                }
                else
                {
                    needles[i].localRotation = Quaternion.Lerp(needles[i].localRotation, 
                        target, (diff / interval));
                }
            }
        }
    }

    public event StageExtension.PushedKeyCheck OnCheck;
}
