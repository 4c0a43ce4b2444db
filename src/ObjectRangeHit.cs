/*
 * Drag-and-drop puzzle: child UpObjEvent objects follow the tap point and are dropped into polygon
 * ranges, and rangeindexs records which range each object sits in, with -1 meaning none.
 * OnAnimalDown starts a drag only when IsMove has been set from outside. UpDate must then be
 * called every frame to follow the pointer within the bounds of rangesprite, and OnAnimalRelease
 * places the object. OnOK sends rangeindexs to the callback, and Reset tweens all objects home
 * while holding an event lock on the manager.
 */
using UnityEngine;
using System.Collections.Generic;
using StageExtension;
using EscapeSystem;

public class ObjectRangeHit : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer rangesprite;
    [SerializeField]
    private Transform objpareent; // 動かせるオブジェクトの親
    [SerializeField]
    private Transform rangeparent; // 当たり判定の親

    private StageExtension.PushedKeyCheck check;
    private List<UpObjEvent> objects;
    private List<PolygonCollider2D> ranges;
    private List<TweenPosition> tweenobjs = new List<TweenPosition>();
    private List<Vector3> initposs = new List<Vector3>();
    private List<int> rangeindexs = new List<int>();

    private bool ismove; // このスクリプトからのオブジェクトを動かしてるかどうかフラグ
    private int moveindex;
    private Bounds pointrange; // 座標制限の為のデータ
    private BaseGameManager manager;

    //===============================================================================
    public bool IsMove { get; set; } // 外部からこのスクリプトからのオブジェクトを動かしているかどうかセットするフラグ
    public bool IsAnswer { get; set; }

    public void Init(BaseGameManager _manager, StageExtension.PushedKeyCheck callback)
    {
        manager = _manager;
        check = callback;
        objects = objpareent.GetAllChildren<UpObjEvent>(true);
        ranges = rangeparent.GetAllChildren<PolygonCollider2D>(true);

        for (int i = 0; i < objects.Count; i++)
        {
            initposs.Add(objects[i].GetTransform.localPosition);

            // tweenobjs only gets objects that carry a TweenPosition, so its indexes match objects
            // only when each object has one. Only the first object's tween reports that it
            // finished.
            TweenPosition t = objects[i].GetComponent<TweenPosition>();
            if (t != null)
            {
                t.duration = 0.5f;
                if (i == 0) t.SetOnFinished(ObjectTweenFinish);
                tweenobjs.Add(t);
            }
        }

        for (int i = 0; i < objects.Count; i++)
        {
            rangeindexs.Add(-1); // マイナス値はどのオブジェクトともこのスクリプトから乗っていないとの意味
        }

        pointrange = rangesprite.bounds;
    }

    public void OnAnimalDown(int index)
    {
        if (IsAnswer || ismove || !IsMove) return;

        ismove = true;
        moveindex = index;
        objects[moveindex].Parent = objpareent; // オブジェクトを別の所に持たせるとき
        rangeindexs[moveindex] = -1; // と同時に-1にする  
    }

    /// <summary>
    /// Called by outside code, not by Unity, since the name differs from Update.
    /// </summary>
    public void UpDate()
    {
        if (IsAnswer || !ismove || !IsMove) return;
        Vector3 posx = InputEventTrigger.UpTapPoint; // AndroidでもゲームプレイヤーのUIのバグで今回の変数で返ってくるとわかった
        posx.z = objects[moveindex].Position.z;

        int x = 0, y = 0;

        // x and y are zero margins, so this just clamps to the bounds. With bounds x from -2 to 2,
        // a tap at x 3 puts the object at x 2.
        if (posx.x - x <= pointrange.min.x)
        {
            posx.x = pointrange.min.x + x;
        }
        else if (posx.x + x >= pointrange.max.x)
        {
            posx.x = pointrange.max.x - x;
        }
        if (posx.y - y <= pointrange.min.y)
        {
            posx.y = pointrange.min.y + y;
        }
        else if (posx.y + y >= pointrange.max.y)
        {
            posx.y = pointrange.max.y - y;
        }

        objects[moveindex].Position = posx;
    }

    public void OnAnimalRelease()
    {
        for (int i = 0; i < ranges.Count; i++)
        {
            Transform target = ranges[i].transform;

            if (target.childCount == 1) continue; // 入れる場所が一個分しか無い場合除外

            // The first matching range wins: the object becomes its child at a fixed local offset,
            // and that range's index is recorded. With no match, the object stays where it was
            // dropped, under objpareent, with index -1.
            if (ranges[i].OverlapPoint(objects[moveindex].Position))
            {
                objects[moveindex].Parent = target;
                objects[moveindex].LocalPosition = Vector3.back * 0.11f; // 乗っかた後の座標を修正
                rangeindexs[moveindex] = i;
                ismove = false;
                break;
            }
        }

        ismove = false;
    }

    public void OnAnimalDragEnd()
    {
    }

    public void OnOK()
    {
        if (check != null && !IsAnswer) check(rangeindexs);
    }

    public void Reset()
    {
        // ObjectTweenFinish was registered on the first object's tween in Init, and it calls
        // EventLock(false, true) once that tween ends.
        manager.EventLock(true, true);

        for (int i = 0; i < tweenobjs.Count && i < objects.Count; i++)
        {
            objects[i].Parent = objpareent;
            tweenobjs[i] = TweenPosition.Begin(objects[i].gameObject, 0.5f, initposs[i]);
        }

        for (int i = 0; i < rangeindexs.Count; i++)
        {
            rangeindexs[i] = -1;
        }
    }

    private void ObjectTweenFinish()
    {
        manager.EventLock(false, true);
    }
}
