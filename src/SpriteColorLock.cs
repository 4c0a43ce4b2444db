/*
 * Color lock: each tap on a button cycles its color through colors and reports the color index of
 * every button to OnCheck. Listeners may veto a tap through OnPush and replace the default sound
 * through OnSound. Awake sizes pushkeys to buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using StageExtension;

public class SpriteColorLock : MonoBehaviour
{
    [Malee.Reorderable]
    public StageExtension.ColorList colors;
    [SerializeField]
    [Malee.Reorderable]
    private ButtonSpriteList buttons;

    private List<int> pushkeys = new List<int>();

    //===============================================================================
    public bool IsAnswer { get; set; }

    private void Awake()
    {
        if (buttons != null)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                pushkeys.Add(0);
            }
        }
    }

    public void OnPiece(int index)
    {
        if (IsAnswer) return;

        // A subscribed OnPush that returns false cancels the tap before any sound or change.
        if (OnPush != null && !OnPush())
            return;

        if (OnSound == null)
        {
            AudioController.Play("lock_btn");
        }
        else
            OnSound();

        // With three colors the index goes 0, 1, 2, 0.
        pushkeys[index] = pushkeys[index] >= colors.Count - 1 ? 0 : pushkeys[index] + 1;
        buttons[index].color = colors[pushkeys[index]];

        if (OnCheck != null)
            OnCheck(pushkeys);
    }

    private string KeyinfoJoint()
    {
        string joint = string.Empty;
        for (int i = 0; i < pushkeys.Count; i++)
        {
            joint = PublicMethod.StringBuild(joint, pushkeys[i]);
        }

        return joint;
    }

    public event StageExtension.PushedKeyCheck OnCheck;
    public event System.Func<bool> OnPush;
    public event System.Action OnSound;
}
