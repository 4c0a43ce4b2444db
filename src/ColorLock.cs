/*
 * Cycles each button's tint through a color list on every tap and reports the chosen color indices
 * to OnCheck.
 */
using System.Collections.Generic;
using UnityEngine;

using Malee;
using StageExtension;


public class ColorLock : MonoBehaviour
{
    [SerializeField]
    [Reorderable]
    private ColorList colors;

    [SerializeField]
    [Reorderable]
    private ButtonSpriteList buttons;

    /// <summary>
    /// One color index per button, created as 0 in Awake.
    /// </summary>
    private List<int> pushkeys = new List<int>();

    public bool IsAnswer
    {
        get; set;
    }

    public event PushedKeyCheck OnCheck;

    private void Awake()
    {
        for(int i = 0; i < this.buttons.Count; i++)
        {
            this.pushkeys.Add(0);
        }
    }

    public void OnButtonTap(int index)
    {
        if(IsAnswer)
        {
            return;
        }

        if(global::SingletonMonoBehaviour<AudioController>.Instance != null)
        {
            AudioController.Play("Key_btn");
        }
        // With three colors, the index runs 0→1→2→0. The button's color changes only once it has
        // been tapped.
        this.pushkeys[index] = ((this.pushkeys[index] >= this.colors.Count-1) ? 0 : this.pushkeys[index] + 1);
        this.buttons[index].color = this.colors[this.pushkeys[index]];
        // Handlers receive the live list.
        if(this.OnCheck != null)
        {
            this.OnCheck(this.pushkeys);
        }
    }
}
