/*
 * Cycles the label sprite shown on each child ButtonLabel when it is tapped, and reports the
 * sprite index of every button to a callback. Init must run first: it collects the buttons and
 * sizes upevents and pushkeys to match. OnButtonTap then advances one entry per tap, and
 * CollDisable turns off taps on every button.
 */
using UnityEngine;
using System.Collections.Generic;
using StageExtension;
using EscapeSystem;


public class Labellock : MonoBehaviour
{
    [SerializeField]
    private List<Sprite> labelsprites = new List<Sprite>(); // プレハブの方で持たせると何故か全部の予備ボタンに最初から入ってしまうので

    private StageExtension.PushedKeyCheck OnPushedKeyCheck;
    private List<ButtonLabel> buttons = new List<ButtonLabel>();
    private List<BgObjEvent> upevents = new List<BgObjEvent>();
    private List<int> pushkeys = new List<int>();

    //===============================================================================
    public bool IsAnswer { get; set; }

    public void Init(StageExtension.PushedKeyCheck callback)
    {
        OnPushedKeyCheck = callback;

        buttons = transform.GetAllChildren<ButtonLabel>(true);

        upevents.Clear();
        for (int i = 0; i < buttons.Count; i++)
        {
            upevents.Add(buttons[i].GetComponent<BgObjEvent>());
        }

        pushkeys.Clear();
        for (int i = 0; i < buttons.Count; i++)
        {
            pushkeys.Add(0); // とりあえず初期の値が0しかないと仮定しておく
        }
    }

    /// <summary>
    /// objname must be the button's index written as an integer string. A name that does not parse
    /// leaves index at -1, and the tap is ignored.
    /// </summary>
    public void OnButtonTap(string objname)
    {
        if (IsAnswer) return;

        if (SingletonMonoBehaviour<AudioController>.Instance != null) AudioController.Play("btn");

        int index = -1;
        if (!int.TryParse(objname, out index)) index = -1;
        if (index == -1) return;

        // Wraps past the last sprite, so with three sprites the value goes 0, 1, 2, 0. The
        // callback gets the live pushkeys list itself, not a copy.
        pushkeys[index] = pushkeys[index] >= labelsprites.Count - 1 ? 0 : pushkeys[index] + 1;
        buttons[index].LabelSprite = labelsprites[pushkeys[index]];

        if (OnPushedKeyCheck != null) OnPushedKeyCheck(pushkeys);
    }

    public void PushkeyInit()
    {
        // Resets the stored indices only; the sprites already shown on the buttons stay as they
        // are.
        for (int i = 0; i < pushkeys.Count; i++)
        {
            pushkeys[i] = 0;
        }
    }

    public void CollDisable()
    {
        for (int i = 0; i < upevents.Count; i++)
        {
            upevents[i].IsColl = false;
        }
    }
}
