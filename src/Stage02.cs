/*
 * Runs the second stage on top of BaseGameManager: IInit wires callbacks and starts the player at
 * "玄関", IFadeEnd starts music and the opening text, and the public handlers react to clicks on
 * scene objects. Items move through GetItem in a chain: the cane frees the fitting, the fitting
 * goes on the wall, the frame and paper go up separately or combined, and only with the paper up
 * can the vase be dropped in place. A matching string in the Text3DLock starts IDoorOpen. The end
 * of the door animation calls DoorAnimaFinish, and IClear hands over to GetClear.
 */
using EscapeSystem;
using Malee;
using System.Collections;
using System.Collections.Generic;
using TweenExtension;
using UI;
using UnityEngine;
using UnityEngine.UI;

//花火大会からの脱出2

public class Stage02 : BaseGameManager
{
    public DragMoveObject vase;
    public Collider2D vasedrag;
    public Text3DLock input;
    public string answertext;
    public Animator door;

    [System.Serializable]
    public class Item
    {
        public BgObjEvent fitting;
        public BgObjEvent cane;
        public BgObjEvent frame;
        public BgObjEvent paper;
    }

    [System.Serializable]
    public class Bg
    {
        public GameObject dooropen;
        public GameObject doorclose;
        public TweenObject caneuse;
        public BgObjEvent fittinguse;
        public BgObjEvent frameuse;
        public BgObjEvent framepaper;
        public BgObjEvent framevase;
        public GameObject frame;
        public GameObject paper;
        public GameObject vase;
        public GameObject vasebefore;
    }

    [SerializeField]
    Item item;

    [SerializeField]
    Bg bg;

    //初期化関数
    protected override IEnumerator IInit()
    {
        // Everything below runs only after the base setup coroutine has completed.
        yield return base.IInit(); //必須

        BgMove("玄関", "玄関");

        //初期化
        stagebehavior.Init(this);

        //スタート地点指定
        stagebehavior.SetLocation("玄関");

        //CleanDustコールバック
        if (fadetime > 0 && clearanima) GetClear.FadeInit(fadetime, GetClear.EventStart);
        // IClean is handed an action by GetClear and calls it once the dust effect is done.
        GetClear.OnShow += IClean;

        //UpObj表示時に呼ばれる
        OnBgShowEvent += (string bgtag) => { OnBgShow(bgtag); };

        //UpObj非表示時に呼ばれる
        OnBgCloseEvent += (string bgtag) => { OnBgClose(bgtag); };

        // The press handler returns true unconditionally. Whether the vase stays where it is
        // dropped is decided in Vase_OnMouseUpEvent.
        vase.OnMouseDonwEvent += () =>
        {
            return true;
        };
        vase.OnMouseUpEvent += Vase_OnMouseUpEvent;

        //クリア条件
        input.OnCheck += Input_OnCheck;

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

        // Input stays locked for one more frame after the opening text closes, and then all
        // toolbar input is released.
        yield return null;

        EventLock(UI.ToolBarType.All, false);

    }

    IEnumerator IClean(System.Action action)
    {
        //ほこりペカー
        yield return IDustClean();

        // One frame passes between the dust effect and the clear animation. A null action just
        // ends the coroutine.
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

        // BGM stops before the clear presentation. With a positive fadetime and clearanima set,
        // GetClear fades in first; otherwise its event starts at once.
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

    //この先は、ほぼこのスクリプトをアタッチするオブジェクトで参照されるだけなので
    //Inspectorからアサインしたほうがいいんじゃないしょうか

    //以下個別処理

    public void OnItemCane()
    {
        // Same pickup pattern as the frame and paper handlers: deactivate the scene object,
        // register the item under its tag, show its close-up, then show the stage text.
        item.cane.IsActive = false;
        GetItem.ItemGet("item_2_cane", "杖", true);
        stagebehavior.OnBgUpShow("杖", false);
        TextWindowShow_Stage("杖ゲット");
    }

    public void OnItemFittingEffect()
    {
        // The fitting comes free only with "杖" selected. The cane is consumed, the fitting is
        // parented under the cane tween so it moves with it, and input stays locked until
        // CaneTweenFinished.
        if(GetItem.SelectedItem=="杖")
        {
            GetItem.ItemUsed("杖");
            bg.caneuse.IsActive = true;
            item.fitting.Parent = bg.caneuse.transform;
            bg.caneuse.PlayForward();
            EventLock(true, true);
        }
        else
        {
            TextWindowShow_Stage("金具が取れない");
        }
    }

    public void CaneTweenFinished()
    {
        // Deactivating the tween object also hides the fitting, which is still its child. The
        // fitting then goes to the inventory as "金具" and input is released.
        bg.caneuse.IsActive = false;
        GetItem.ItemGet("item_2_fittings", "金具", true);
        stagebehavior.OnBgUpShow("金具", false);
        EventLock(false, true);
        TextWindowShow_Stage("金具ゲット");
    }

    public void OnItemFrame()
    {
        item.frame.IsActive = false;
        GetItem.ItemGet("item_2_frame", "額縁", true);
        stagebehavior.OnBgUpShow("額縁", false);
        TextWindowShow_Stage("額縁ゲット");
    }

    public void OnItemPaper()
    {
        item.paper.IsActive = false;
        GetItem.ItemGet("item_2_paper_1", "紙", true);
        stagebehavior.OnBgUpShow("紙", false);
        TextWindowShow_Stage("紙ゲット");
    }

    public void OnUpItemFrame()
    {
        // Combining needs "紙" selected while StageTag equals "額縁"; otherwise the click does
        // nothing. Both items are consumed and replaced by "額紙".
        bool check = (GetItem.SelectedItem == "紙" && StageTag == "額縁");
        if (check)
        {
            GetItem.ItemUsed("紙", "額縁");
            GetItem.ItemGet("item_2_paper_2", "額紙", true);
            AllBgUpClose();
            stagebehavior.OnBgUpShow("額紙", false);
            TextWindowShow_Stage("額縁と紙_結合");
        }
    }

    public void OnUseFitting()
    {
        if(GetItem.SelectedItem=="金具")
        {
            GetItem.ItemUsed("金具");
            // The wall fitting becomes visible and stops taking clicks. OnUseFrame reads its
            // IsRender as the sign that the fitting is mounted.
            bg.fittinguse.IsRender = true;
            bg.fittinguse.IsColl = false;
            TextWindowShow_Stage("金具をセット");
        }
        else
        {
            TextWindowShow_Stage("金具がない");
        }
    }

    /// <summary>
    /// Nothing happens until the fitting is rendered. After that, the bare frame sets "額縁セット", and
    /// "額紙" shows frame and paper together. Loose "紙" is accepted only after the bare frame and
    /// moves the flag from "額縁セット" to "額紙セット". Once the paper is up, any other click opens the
    /// "額縁拡大" close-up.
    /// </summary>
    public void OnUseFrame()
    {
        //金具はセットされている
        if (bg.fittinguse.IsRender)
        {
            //内部フラグ判定
            if (GetItem.SelectedItem== "額縁")
            {
                GetItem.ItemUsed("額縁");
                bg.frame.SetActive(true);
                bg.frameuse.IsRender = true;
                Session.SetBool("額縁セット", true);
            }
            else if (GetItem.SelectedItem == "額紙")
            {
                GetItem.ItemUsed("額紙");
                bg.frame.SetActive(true);
                bg.paper.SetActive(true);
                bg.frameuse.IsRender = true;
                bg.framepaper.IsRender = true;
                Session.SetBool("額紙セット", true);
                TextWindowShow_Stage("額縁と紙_壁にセット");
            }
            else if (Session.GetBool("額縁セット")&& GetItem.SelectedItem == "紙")
            {
                GetItem.ItemUsed("紙");
                bg.paper.SetActive(true);
                bg.framepaper.IsRender = true;
                Session.SetBool("額縁セット", false);
                Session.SetBool("額紙セット", true);
                TextWindowShow_Stage("額縁と紙_壁にセット");
            }
            else if(bg.framepaper.IsRender)
            {
                stagebehavior.OnBgUpShow("額縁拡大");
            }
        }
    }

    void Vase_OnMouseUpEvent(DragMoveObject obj)
    {
        // The vase is accepted only after the paper is up and when the drop point lies inside
        // vasedrag's bounds. It then snaps to that collider's position, stops taking clicks, and
        // the scene swaps vasebefore for vase.
        if (bg.framepaper.IsRender&&vasedrag.bounds.Point2DContains(obj.Position))
        {
            vase.Position = vasedrag.transform.position;
            vase.IsColl = false;
            bg.vasebefore.SetActive(false);
            bg.vase.SetActive(true);
            bg.framevase.IsRender = true;
        }
    }

    private void Input_OnCheck(string value)
    {
        // The check uses ordinal string equality, so the input must match exactly. A wrong value
        // leaves the lock as it is and shows no message.
        if(answertext==value)
        {
            input.IsAnswer = true;
            EventLock(true, true);
            StartCoroutine(IDoorOpen());
        }
    }

    IEnumerator IDoorOpen()
    {
        // After half a second the unlock sound plays, and the common text must close before
        // close-ups are shut. Another half second later the door animation plays and the closed
        // door object is swapped for the open one.
        yield return new WaitForSeconds(0.5f);
        AudioController.Play("lock_open");
        yield return TextWindowEventShow_Common("入力の正解または鍵を開ける(佐吉)");
        EventLock(true, true);
        OnBgUpClose();
        yield return new WaitForSeconds(0.5f);
        AudioController.Play("door_open");
        door.Play("open");
        bg.doorclose.SetActive(false);
        bg.dooropen.SetActive(true);
    }

    //ドアのOpenアニメ終了後
    public void DoorAnimaFinish()
    {
        // Runs IClear as a coroutine so its waits do not hold up the caller.
        StartCoroutine(IClear());
    }
}
