/*
 * Sprite lock: each key button cycles through sprites, and pushkeys holds the chosen sprite index
 * for each key. With inputtype NONE each key tap reports pushkeys to OnCheck; with OK only OnOK
 * does. Error grays out every button and turns off its collider, and Update lifts that state after
 * errtime seconds. Finish marks the lock solved and disables all buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using StageExtension;

public class SpriteLock : MonoBehaviour
{
    private enum InputType
    {
        NONE,
        OK,
    }
    [SerializeField]
    private InputType inputtype = InputType.NONE;
    [Malee.Reorderable]
    public StageExtension.SpriteList sprites;
    [SerializeField]
    [Malee.Reorderable]
    private ButtonSpriteList buttons;

    private float starttime;
    [SerializeField]
    private float errtime = 1.0f;
    private List<int> pushkeys = new List<int>();
    private List<SpriteRenderer> renders = new List<SpriteRenderer>();

    //===============================================================================
    public bool IsAnswer { get; set; }
    public bool IsError { get; private set; }

    private void Awake()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            // Buttons named ok get no pushkeys entry. OnButtonKey indexes pushkeys and buttons
            // with the same index, so the two line up only for buttons placed before the ok
            // button.
            if (buttons[i].name != "ok")
                pushkeys.Add(0);

            var render = buttons[i].GetComponent<SpriteRenderer>();
            if (render != null)
                renders.Add(render);
        }
    }

    public void OnButtonKey(int index)
    {
        if (IsAnswer) return;

        if (OnPush != null && !OnPush())
            return;

        if (OnSound == null)
        {
            AudioController.Play("lock_btn");
        }
        else
            OnSound();

        pushkeys[index] = pushkeys[index] >= sprites.Count - 1 ? 0 : pushkeys[index] + 1;
        buttons[index].GetSprite = sprites[pushkeys[index]];

        if (OnCheck != null && inputtype == InputType.NONE)
            OnCheck(pushkeys);
    }

    public void OnOK()
    {
        if (inputtype == InputType.OK)
        {
            AudioController.Play("lock_btn");
            if (OnCheck != null) OnCheck(pushkeys);
        }
    }

    /// <summary>
    /// Sets IsAnswer so that further key taps are ignored.
    /// </summary>
    public void Finish()
    {
        IsAnswer = true;
        for (int i = 0; i < buttons.Count; i++)
        {
            if (buttons[i] != null) buttons[i].IsColl = false;
        }
    }

    public void Init()
    {
        SwitchError(false);
    }

    private void SwitchError(bool iserror)
    {
        IsError = iserror;
        // The error start time is taken from Time.timeSinceLevelLoad, the same clock Update
        // compares against. With errtime 1.0 the buttons come back one second later.
        starttime = iserror ? Time.timeSinceLevelLoad : 0.0f;

        for (int i = 0; i < buttons.Count; i++)
        {
            if (buttons[i] != null)
            {
                buttons[i].IsColl = !iserror;
                buttons[i].color = iserror ? Color.gray : Color.white;
            }
        }

        // renders holds each SpriteRenderer found on the buttons in Awake, so their colors are
        // switched as well.
        for (int i = 0; i < renders.Count; i++)
        {
            renders[i].color = iserror ? Color.gray : Color.white;
        }
    }

    public void Error()
    {
        SwitchError(true);
    }

    private void Update()
    {
        if (IsError)
        {
            float diff = Time.timeSinceLevelLoad - starttime;
            if (diff >= errtime)
            {
                SwitchError(false);
            }
        }
    }

    public event StageExtension.PushedKeyCheck OnCheck;
    public event System.Func<bool> OnPush;
    public event System.Action OnSound;
}
