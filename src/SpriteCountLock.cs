/*
 * Records each tapped button index in order and reports the whole sequence to OnCheck after each
 * tap.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteCountLock : MonoBehaviour
{
    // 增えていく系
    private List<int> pushkeys = new List<int>();

    //===============================================================================
    public event StageExtension.PushedKeyCheck OnCheck;
    public bool IsAnswer { get; set; }

    public void OnButtonTap(int index)
    {
        if (IsAnswer) return;

        AudioController.Play("lock_btn");

        // The list grows with every tap and is emptied only by Clear, so the same index can appear
        // many times.
        pushkeys.Add(index);

        if (OnCheck != null)
            OnCheck(pushkeys);
    }

    // クリアしたか判定した後にこれを呼ぶことでリセット可能
    public void Clear()
    {
        pushkeys.Clear();
    }
}
