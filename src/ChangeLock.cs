/*
 * Runs a swap puzzle. A first tap raises a content 0.2 units, and a second tap lowers it again. If
 * the second tap hits a different content, the two contents' sprites are swapped and the order
 * list is updated to match. OnCheck then receives the current order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Malee;
using StageExtension;


public class ChangeLock : MonoBehaviour 
{
    [SerializeField]
    [Reorderable]
    private BgObjEventList contents;

    /// <summary>
    /// Slot i holds the starting index of the sprite now shown there. It begins as 0..n-1.
    /// </summary>
    private List<int> orders = new List<int>();

    private int pre_index;

    private bool iscontent_up;

    /// <summary>
    /// Taken from the first content only. PointReset then puts every content back at this height.
    /// </summary>
    private float init_ypos;

    public bool IsAnswer
    {
        get; set;
    }

    public event Action<List<int>> OnCheck;

    private void Awake()
    {
        IsAnswer = false;
        for(int i = 0; i < contents.Count; i++)
        {
            orders.Add(i);
        }

        if(contents.Count > 0)
        {
            init_ypos = contents[0].LocalPosition.y;
        }
    }

    public void ContentsShow()
    {
        for(int i = 0; i < contents.Count; i++)
        {
            contents[i].IsRender = true;
        }
    }


    public void PointReset()
    {
  
        for(int i = 0; i < contents.Count; i++)
        {
            contents[i].LocalPosition = contents[i].LocalPosition.SetY(init_ypos);
        }  
    }


    /// <summary>
    /// Tapping the raised content a second time just lowers it, without swapping or notifying. For
    /// example, with orders [0,1,2], tapping 0 and then 2 gives [2,1,0].
    /// </summary>
    public void OnContents(int index)
    {
        if(this.IsAnswer)  return;

        if(!iscontent_up)
        {
            iscontent_up = true;
            pre_index = index;
            contents[pre_index].LocalPosition += Vector3.up*0.2f;
        }
        else
        {
            iscontent_up = false;
            contents[pre_index].LocalPosition += Vector3.down*0.2f;

            if(pre_index != index)
            {
                // Swapping the order entries together with the sprites keeps orders in step with
                // what is displayed.
                var sprite = contents[pre_index].sprite;
                contents[pre_index].sprite = contents[index].sprite;
                contents[index].sprite = sprite;

                var temporder = orders[pre_index];
                orders[pre_index] = orders[index];
                orders[index] = temporder;

                // Handlers receive the live list, not a copy.
                if(this.OnCheck != null)
                {
                    this.OnCheck(this.orders);
                }
            }
        }

    }
}
