/*
 * Lets the player pick two objects and swap their sprites, then reports the resulting order to a
 * callback. A first tap lifts the object by animating its local y to 0.3. Tapping the same object
 * again lowers it, while tapping another drops the first back to y 0 and swaps both the sprites
 * and the matching entries in indexs. Each slot of indexs holds the original position of the
 * sprite now shown there. Colliders on every object are off from each tap until CollInit runs at
 * the end of an animation or right after a swap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StageExtension;
using EscapeSystem;

public class ObjctExchange : MonoBehaviour
{
    [SerializeField]
    private List<UpObjEvent> exchangeobjs; // シーン上に配置してあるオブジェクト

    private StageExtension.PushedKeyCheck check;
    private List<SpriteRenderer> sprites = new List<SpriteRenderer>();
    private List<int> indexs = new List<int>(); // このスクリプトで保持している配列番号

    private bool istap;
    private int previndex;
    private int tapindex; // 今回タップされたのに格納されている配列番号

    //===============================================================================
    public bool IsAnswer { get; set; }

    public void Init(StageExtension.PushedKeyCheck callback)
    {
        check = callback;

        for (int i = 0; i < exchangeobjs.Count; i++)
        {
            indexs.Add(i);
            sprites.Add(exchangeobjs[i].GetComponent<SpriteRenderer>());
        }
    }

    /// <summary>
    /// istap and previndex carry the first selection between calls. The coroutines read tapindex
    /// every frame, so it is set before they start.
    /// </summary>
    public void OnObjTap(int index)
    {
        if (index >= exchangeobjs.Count || IsAnswer) return;

        tapindex = index;

        for (int i = 0; i < exchangeobjs.Count; i++)
        {
            exchangeobjs[i].IsColl = false;
        }

        if (!istap)
        {
            if (SingletonMonoBehaviour<AudioController>.Instance != null) AudioController.Play("btn");

            previndex = index;
            CoroutineCommon.Stop(IReturn());
            CoroutineCommon.Start(IMove());
            istap = true;
        }
        else
        {
            if (previndex == index)
            {
                CoroutineCommon.Stop(IMove());
                CoroutineCommon.Start(IReturn());
            }
            else
            {
                Vector3 tmp = exchangeobjs[previndex].LocalPosition;
                tmp.y = 0;
                exchangeobjs[previndex].LocalPosition = tmp;

                // Swapping slot 0 with slot 2 from the start turns indexs [0, 1, 2] into [2, 1,
                // 0].
                int i = indexs[previndex];
                indexs[previndex] = indexs[index];
                indexs[index] = i;

                var sprite = sprites[previndex].sprite;
                sprites[previndex].sprite = sprites[index].sprite;
                sprites[index].sprite = sprite;

                CollInit();

                if (check != null) check(indexs);
            }

            // Clears the selection whichever way the second tap went, so the next tap counts as a
            // first one.
            previndex = 0;
            istap = false;
        }
    }

    public void CollInit()
    {
        for (int i = 0; i < exchangeobjs.Count; i++)
        {
            exchangeobjs[i].IsColl = true;
        }
    }

    /// <summary>
    /// Moves the tapped object to local y 0.3 over 0.2 seconds of real time, keeping x and z. It
    /// re-enables taps one frame after the move ends.
    /// </summary>
    private IEnumerator IMove()
    {
        float starttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - starttime;
        float interval = 0.2f;

        Vector3 target = Vector3.zero;
        target.x = exchangeobjs[tapindex].LocalPosition.x;
        target.y = 0.3f;
        target.z = exchangeobjs[tapindex].LocalPosition.z;

        while (diff <= interval)
        {
            // Each step lerps from the current position, so the motion eases out. The assignment
            // after the loop snaps to the exact target.
            exchangeobjs[tapindex].LocalPosition = Vector3.Lerp(exchangeobjs[tapindex].LocalPosition,
                target, (diff / interval));

            yield return null;

            diff = Time.realtimeSinceStartup - starttime;
        }

        exchangeobjs[tapindex].LocalPosition = target;

        yield return null;

        CollInit();

        yield break;
    }

    /// <summary>
    /// Mirror of IMove that lowers the tapped object back to local y 0.
    /// </summary>
    private IEnumerator IReturn()
    {
        float starttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - starttime;
        float interval = 0.2f;

        Vector3 target = Vector3.zero;
        target.x = exchangeobjs[tapindex].LocalPosition.x;
        target.y = 0;
        target.z = exchangeobjs[tapindex].LocalPosition.z;

        while (diff <= interval)
        {
            exchangeobjs[tapindex].LocalPosition = Vector3.Lerp(exchangeobjs[tapindex].LocalPosition,
                target, (diff / interval));

            yield return null;

            diff = Time.realtimeSinceStartup - starttime;
        }

        exchangeobjs[tapindex].LocalPosition = target;

        yield return null;

        CollInit();

        yield break;
    }

    /// <summary>
    /// Puts every object back at local y 0 and clears the selection; swaps already made are kept.
    /// </summary>
    public void TweenReset()
    {
        for (int i = 0; i < exchangeobjs.Count; i++)
        {
            Vector3 tmp = exchangeobjs[i].LocalPosition;
            tmp.y = 0f;
            exchangeobjs[i].LocalPosition = tmp;
        }

        previndex = 0;
        istap = false;
    }
}
