/*
 * Collects button presses in order for a lock puzzle and hands the whole sequence to OnCheck after
 * every press. Error, Finish and Clear are for the caller to use once it has judged the input.
 * Error clears the input, greys and disables the buttons, and Update turns them back on after
 * errtime seconds. After Finish, presses are ignored and Clear keeps the input.
 */
using UnityEngine;
using System.Collections.Generic;
using StageExtension;

public class CountLock : MonoBehaviour
{
    // 押した順番に増えていく系
    [SerializeField]
    [Malee.Reorderable]
    private ButtonSpriteList buttons;

    private float starttime;
    [SerializeField]
    private float errtime = 1.0f;
    private List<int> pushkeys = new List<int>();

    //===============================================================================
    public bool IsAnswer { get; set; }
    public bool IsError { get; private set; }

    public void OnButtonTap(int index)
    {
        if (IsAnswer || IsError) return;

        AudioController.Play("lock_btn");

        pushkeys.Add(index);

        if (OnCheck != null)
            OnCheck(pushkeys);
    }

    public void Finish()
    {
        IsAnswer = true;
        for (int i = 0; i < buttons.Count; i++)
        {
            if (buttons[i] != null) buttons[i].IsColl = false;
        }
    }

    // アップを閉じた時などに入力をやり直す
    public void Init()
    {
        Clear();
        SwitchError(false);
    }

    // クリアしたか判定した後にこれを呼ぶことでリセット可能
    public void Clear()
    {
        if (IsAnswer) return;

        pushkeys.Clear();
    }

    private void SwitchError(bool iserror)
    {
        IsError = iserror;
        // starttime uses timeSinceLevelLoad, the clock Update compares against; with errtime 1.0,
        // an error at 5.2 s unlocks at 6.2 s.
        starttime = iserror ? Time.timeSinceLevelLoad : 0.0f;

        for (int i = 0; i < buttons.Count; i++)
        {
            if (buttons[i] != null)
            {
                buttons[i].IsColl = !iserror;
                buttons[i].color = iserror ? Color.gray : Color.white;
            }
        }
    }

    // 間違えたら入力を消して、errtimeの間押せなくする
    public void Error()
    {
        Clear();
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

    public event PushedKeyCheck OnCheck;
}
