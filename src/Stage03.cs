/*
 * Runs the third stage from "廊下_南" with "ハサミ" already held, chaining tweens and coroutines into a
 * single path. Pliers used on the round window remove the wire and open it. A wind object then
 * appears, and the end of the cloth tween gives "袋包み", which the scissors cut into cloth and memo.
 * The cloth then wipes the window and the kettle. Many steps lock input with EventLock(true, true)
 * and release it only in the coroutine that a tween's finish callback starts. The door opens when
 * the CountLock reports values equal to doorlock_answer, after which DoorAnimaFinish runs IClear.
 */
using EscapeSystem;
using Malee;
using StageExtension;
using System.Collections;
using System.Collections.Generic;
using TweenExtension;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class Stage03 : BaseGameManager
{
    [System.Serializable]
    public class Item
    {
        [Reorderable]
        public BgObjEventList pliers;
        public SpriteRenderer cloth;
    }

    [System.Serializable]
    public class Bg
    {
        public SpriteRenderer window_dirt;
        public GameObject wind;
        public TweenObject cloth;
    }

    [SerializeField]
    Item item;

    [SerializeField]
    Bg bg;

    [SerializeField]
    SpriteGroupTweenAlpha window_dirt;
    [SerializeField]
    SpriteGroupTweenAlpha kettle_dirt;
    [SerializeField]
    TweenObject window;
    [SerializeField]
    BgObjEvent wire;
    [SerializeField]
    Animator door;

    [SerializeField]
    CountLock doorlock;
    /// <summary>
    /// The values the CountLock must report. Its Count also sets how many values are needed before
    /// a comparison happens.
    /// </summary>
    [SerializeField]
    List<int> doorlock_answer;

    //初期化関数
    protected override IEnumerator IInit()
    {
        yield return base.IInit(); //必須

        BgMove("廊下_南", "廊下_南");

        //初期化
        stagebehavior.Init(this);

        //スタート地点指定
        stagebehavior.SetLocation("廊下_南");

        //CleanDustコールバック
        if (fadetime > 0 && clearanima) GetClear.FadeInit(fadetime, GetClear.EventStart);
        // IClean is handed an action by GetClear and calls it after the dust effect and one
        // further frame.
        GetClear.OnShow += IClean;

        //UpObj表示時に呼ばれる
        OnBgShowEvent += (string bgtag) => { OnBgShow(bgtag); };

        //UpObj非表示時に呼ばれる
        OnBgCloseEvent += (string bgtag) => { OnBgClose(bgtag); };

        // The scissors are in the inventory from the start, so they can be used on the bundle
        // later.
        GetItem.ItemGet("item_1_scissors", "ハサミ", false);

        //クリア条件
        doorlock.OnCheck += DoorLockCheck;

    }

    //クリア時のなんかあるならここで
    protected override IEnumerator IFadeEnd()
    {

        //アイテム,文字入力,矢印ボタン
        EventLock(UI.ToolBarType.All, true);

        //ドアは開かない
        yield return base.IFadeEnd();

        AudioController.PlayMusic("bgm");

        yield return new WaitForSeconds(0.5f);

        yield return TextWindowEventShow_Stage("ステージ開始");

        //アイテム,文字入力,矢印ボタン
        EventLock(UI.ToolBarType.All, true);

        yield return null;

        EventLock(UI.ToolBarType.All, false);

    }

    IEnumerator IClean(System.Action action)
    {
        //ほこりペカー
        yield return IDustClean();

        yield return null;

        //クリアアニメ開始
        if (action != null) action();

    }

    IEnumerator IClear()
    {

        yield return new WaitForSeconds(0.5f);

        //入力できないように
        EventLock(UI.ToolBarType.All, true);

        yield return TextWindowEventShow_Stage("ステージ終了");

        //入力できないように
        EventLock(UI.ToolBarType.All, true);

        //広告表示を消す
        if (AdManager.Instance != null && !IAPExtention.GetRemoveAdsFlug())
            AdManager.Instance.BannerHide();

        stagebehavior.BGMStop();

        yield return null;

        //開幕フェードあり
        if (fadetime > 0 && clearanima)
        {
            GetClear.FadeStart();
        }
        else//その場で再生
        {
            GetClear.EventStart();
        }

    }

    //背景拡大時に呼ばれる
    void OnBgShow(string bgtag)
    {
    }

    //背景拡大解除時に呼ばれる
    void OnBgClose(string bgtag)
    {
        // Leaving the "ドアロック" close-up without solving the lock resets it, so partial input is not
        // kept once the view closes.
        if (bgtag == "ドアロック")
        {
            if (!doorlock.IsAnswer)
            {
                doorlock.Init();
            }
        }
    }

    //アイテム格納時に呼ばれる
    protected override void ItemUpEvent(string itemuptag)
    {
        base.ItemUpEvent(itemuptag);
    }

    //アイテム拡大解除時に呼ばれる
    protected override void UpCloseEvent(string upobjtag)
    {
        base.UpCloseEvent(upobjtag);
    }

    //プレイヤー移動時に呼ばれる
    protected override void MoveButtonSwitch()
    {
        stagebehavior.ArrowButtonCheck();
    }

    public void OnGetPliers()
    {
        // Every object in item.pliers is deactivated, so the pliers vanish from every place they
        // are drawn.
        for(int i=0;i< item.pliers.Count; i++)
        {
            item.pliers[i].IsActive = false;
        }
        GetItem.ItemGet("item_3_pliers", "ペンチ", true);
        stagebehavior.OnBgUpShow("ペンチ");
        TextWindowShow_Stage("ペンチをゲット");
    }

    public void OnBg01Window()
    {
        // With the pliers selected, the close-up is hidden, input locks and IUsePliers runs. "ハサミ"
        // only shows a hint, and any other item does nothing.
        if(GetItem.SelectedItem=="ペンチ")
        {
            GetItem.ItemUsed("ペンチ");
            stagebehavior.OnBgUpHide("ペンチ");
            EventLock(true, true);
            StartCoroutine(IUsePliers());
        }
        else if(GetItem.SelectedItem == "ハサミ")
        {
            TextWindowShow_Common("円窓にハサミ使用");
        }
    }

    IEnumerator IUsePliers()
    {
        // The wire disappears only after the pliers sound wait. The window tween then ends in
        // WindowTweenFinish, which continues the chain.
        yield return stagebehavior.IAudioLengthWait("st_3_pliers", 0.5f);
        wire.IsActive = false;
        yield return new WaitForSeconds(0.5f);
        window.PlayForward();
    }

    public void WindowTweenFinish()
    {
        StartCoroutine(IWindowTweenFinish());
    }

    IEnumerator IWindowTweenFinish()
    {
        yield return new WaitForSeconds(0.5f);
        yield return TextWindowEventShow_Stage("針金をとる");
        // The lock is set again after the text closes and held through the wind and cloth tween.
        // It is released in IGetCloth.
        EventLock(true, true);
        AllBgUpClose();
        yield return new WaitForSeconds(0.5f);
        bg.wind.SetActive(true);
        yield return new WaitForSeconds(1f);
        // The end of this tween calls ClothTweenFinish.
        bg.cloth.PlayForward();
    }

    public void ClothTweenFinish()
    {
        StartCoroutine(IGetCloth());
    }

    IEnumerator IGetCloth()
    {
        yield return TextWindowEventShow_Stage("窓を開ける");
        EventLock(true, true);
        // Disabling the renderer hides the cloth in the scene once it becomes the "袋包み" item.
        item.cloth.enabled = false;
        GetItem.ItemGet("item_3_cloth_1", "袋包み", true);
        stagebehavior.OnBgUpShow("袋包み");
        yield return null;
        EventLock(false, true);
        TextWindowShow_Stage("紐に巻かれた紙ゲット");

    }

    public void OnTsutsumi()
    {
        if(GetItem.SelectedItem=="ハサミ")
        {
            GetItem.ItemUsed("ハサミ");
            EventLock(true, true);
            // Input stays locked until IGetClothMemo gives the results. The scissors are consumed
            // here, before the cutting sound.
            StartCoroutine(IGetClothMemo());
        }
        else
        {
            TextWindowShow_Common("糸で縛られている");
        }
    }

    IEnumerator IGetClothMemo()
    {
        yield return stagebehavior.IAudioLengthWait("scissors", 0.5f);
        // The bundle is consumed and split into two items, "布" and "メモ".
        GetItem.ItemUsed("袋包み");
        GetItem.ItemGet("item_3_cloth_2", "布", true);
        GetItem.ItemGet("item_3_paper", "メモ", false);
        AllBgUpClose();
        stagebehavior.OnBgUpShow("布とメモ");
        EventLock(false, true);
        TextWindowShow_Stage("紐を切る");
    }

    public void OnBg03_Window()
    {
        if(GetItem.SelectedItem=="布")
        {
            // The cloth is consumed only on the second wipe: the window wipe drops it only if the
            // kettle is already clean, and OnKettle drops it only if the window dirt is gone. For
            // example, kettle first keeps "布" in hand, and the window after that consumes it.
            if (kettle_dirt.IsFinished)
            {
                GetItem.ItemUsed("布");
            }
            EventLock(true, true);
            // The dirt stops taking clicks before its fade starts. WindowDirtTweenFinish fires
            // when the fade ends.
            window_dirt.IsColl = false;
            window_dirt.Play();
        }
    }
    
    public void WindowDirtTweenFinish()
    {
        StartCoroutine(IWindowDirtTweenFinish());
    }

    IEnumerator IWindowDirtTweenFinish()
    {
        yield return stagebehavior.IAudioLengthWait("st_3_wipe", 0.5f);
        // OnKettle and Bg03_WindowText read this disabled renderer as "window clean".
        bg.window_dirt.enabled = false;
        EventLock(false, true);
        TextWindowShow_Stage("窓を拭く");
    }

    public void OnKettle()
    {
        if(GetItem.SelectedItem=="布")
        {
            if (!bg.window_dirt.enabled)
            {
                GetItem.ItemUsed("布");
            }
            EventLock(true, true);
            kettle_dirt.IsColl = false;
            kettle_dirt.Play();
        }
    }

    public void KettleTweenFinish()
    {
        StartCoroutine(IKettleTweenFinish());
    }

    IEnumerator IKettleTweenFinish()
    {
        yield return stagebehavior.IAudioLengthWait("st_3_wipe", 0.5f);
        EventLock(false, true);
        TextWindowShow_Stage("鉄瓶を拭く");
    }

    private void DoorLockCheck(List<int> values)
    {
        // Fewer values than the answer means input is still in progress, and nothing happens. For
        // example, with a three-entry answer, two values return here, and a third leads to the
        // ListEqual comparison, which ends in Finish or Error.
        if (values.Count < doorlock_answer.Count)
        {
            return;
        }
        else if (values.ListEqual(doorlock_answer))
        {
            doorlock.Finish();
            EventLock(true, true);
            StartCoroutine(IDoorOpen());
        }
        else
        {
            doorlock.Error();
            TextWindowShow_Common("開かない(さくら)");
        }
    }

    IEnumerator IDoorOpen()
    {
        // Unlike the other stages, no door object is swapped here. Only the "open" animation
        // plays.
        yield return stagebehavior.IAudioLengthWait("lock_open", 0.5f);
        yield return TextWindowEventShow_Common("入力の正解または鍵を開ける(さくら)");
        OnBgUpClose();
        EventLock(true, true);
        yield return new WaitForSeconds(0.5f);
        AudioController.Play("door_open");
        door.Play("open");
    }

    //ドアのOpenアニメ終了後
    public void DoorAnimaFinish()
    {
        StartCoroutine(IClear());
    }


    public void Bg03_WindowText()
    {
        // The hint shows only while the window is still dirty; the two handlers below follow the
        // same pattern for the kettle and the wire.
        if(bg.window_dirt.enabled)
        {
            TextWindowShow_Common("窓");
        }
    }

    public void Bg03_KettleText()
    {
        if (!kettle_dirt.IsFinished)
        {
            TextWindowShow_Common("廊下南の棚");
        }
    }

    public void Bg01_WindowText()
    {
        if(wire.IsActive)
        {
            TextWindowShow_Common("円窓");
        }
    }

}
