/*
 * Runs the fourth stage from "廊下_北". Opening the wrapped cloth gives four dolls, which the player
 * places into four slots under the shoe box. kokeshiin records which doll sits in each slot and
 * kokeshicnt how many slots are filled. When four are placed, a match with answerkokeshi sets the
 * session flag "こけし" and opens the shoe box, while a miss returns every doll. The opened box makes
 * the wooden key clickable. Mounting that key on the door activates inputbtn, and a string equal
 * to answertall in the PointLock opens the door and leads to IClear.
 */
using EscapeSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stage04 : BaseGameManager
{
    [System.Serializable]
    public class Item
    {
        public BgObjEvent cloth;
        public BgObjEvent woodkey;
    }

    [System.Serializable]
    public class Bg
    {
        public GameObject dooropen;
        public GameObject doorclose;
        public Transform shoedoor;
        public BgObjEvent doorkey;
        public BgObjEvent inputbtn;
        public List<BgObjEvent> kokeshiobjs;
        public List<Sprite> kokeshis;
        public Animator shoeboxunder;
    }

    /// <summary>
    /// Slot contents by index: 0 means empty and 1 to 4 are doll numbers. answerkokeshi uses the
    /// same encoding and is compared with ListEqual.
    /// </summary>
    List<int> kokeshiin = new List<int>() { 0, 0, 0, 0 };
    public List<int> answerkokeshi;
    public Animator door;

    /// <summary>
    /// Counts filled slots. It goes back to 0 only after a wrong full arrangement.
    /// </summary>
    int kokeshicnt = 0;
    [SerializeField]
    Item item;

    [SerializeField]
    Bg bg;

    public PointLock input;
    public string answertall;
    bool isshoeopen;
    /// <summary>
    /// World position of the shoe-box door, captured in IInit and restored by CloseShoeBox.
    /// </summary>
    Vector3 shoeclose;

    //初期化関数
    protected override IEnumerator IInit()
    {
        yield return base.IInit(); //必須

        BgMove("廊下_北", "廊下_北");

        //初期化
        stagebehavior.Init(this);

        //スタート地点指定
        stagebehavior.SetLocation("廊下_北");

        //CleanDustコールバック
        if (fadetime > 0 && clearanima) GetClear.FadeInit(fadetime, GetClear.EventStart);
        GetClear.OnShow += IClean;

        //UpObj表示時に呼ばれる
        OnBgShowEvent += (string bgtag) => { OnBgShow(bgtag); };

        //UpObj非表示時に呼ばれる
        OnBgCloseEvent += (string bgtag) => { OnBgClose(bgtag); };

        // The position is taken before any opening can move the door.
        shoeclose = bg.shoedoor.position;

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


    public void OnItemCloth()
    {
        item.cloth.IsActive = false;
        GetItem.ItemGet("item_4_cloth_1", "風呂敷1", true);
        stagebehavior.OnBgUpShow("風呂敷1");
        TextWindowShow_Stage("風呂敷ゲット");
    }


    public void OnUpItemCloth()
    {
        // The first cloth is replaced by the opened cloth plus all four dolls.
        GetItem.ItemUsed("風呂敷1");
        GetItem.ItemGet("item_4_cloth_2", "風呂敷2");
        GetItem.ItemGet("item_4_kokeshi_a_2", "こけし2");
        GetItem.ItemGet("item_4_kokeshi_a_1", "こけし1");
        GetItem.ItemGet("item_4_kokeshi_a_4", "こけし4",true);
        GetItem.ItemGet("item_4_kokeshi_a_3", "こけし3");
        OnBgUpClose();
        stagebehavior.OnBgUpShow("風呂敷とこけし");
        TextWindowShow_Stage("風呂敷を開ける");
    }

    /// <summary>
    /// num indexes kokeshiobjs and kokeshiin together. For example, with "こけし3" selected, clicking
    /// slot 2 shows kokeshis[3] there, sets kokeshiin[2] = 3 and adds one to kokeshicnt. An empty
    /// slot ignores any other selection.
    /// </summary>
    public void OnUpShoeBoxUnder(int num)
    {

        //透明のとこに入れたらこけしをセットできて、不正解だったら透明にもどす
        if (bg.kokeshiobjs[num].sprite.name=="透明")
        {
            if (GetItem.SelectedItem == "こけし1")
            {
                GetItem.ItemUsed("こけし1");
                bg.kokeshiobjs[num].sprite = bg.kokeshis[1];
                kokeshiin[num] = 1;
                kokeshicnt++;
                KokeshiCheck();
            }
            else if (GetItem.SelectedItem == "こけし2")
            {
                GetItem.ItemUsed("こけし2");
                bg.kokeshiobjs[num].sprite = bg.kokeshis[2];
                kokeshiin[num] = 2;
                kokeshicnt++;
                KokeshiCheck();
            }
            else if (GetItem.SelectedItem == "こけし3")
            {
                GetItem.ItemUsed("こけし3");
                bg.kokeshiobjs[num].sprite = bg.kokeshis[3];
                kokeshiin[num] = 3;
                kokeshicnt++;
                KokeshiCheck();
            }
            else if (GetItem.SelectedItem == "こけし4")
            {
                GetItem.ItemUsed("こけし4");
                bg.kokeshiobjs[num].sprite = bg.kokeshis[4];
                kokeshiin[num] = 4;
                kokeshicnt++;
                KokeshiCheck();
            }
        }
        else if(Session.GetBool("こけし") && !isshoeopen)
        {
            isshoeopen = true;
            EventLock(true, true);
            AudioController.Play("door_open");
            bg.shoeboxunder.Play("open");
        }
    }

    void KokeshiCheck()
    {
        // The arrangement is checked only once all four slots are filled.
        if(kokeshicnt==4)
        {
            if(kokeshiin.ListEqual(answerkokeshi))
            {
                Session.SetBool("こけし", true);
                EventLock(true, true);
                StartCoroutine(IKokeshiAfter());
            }
            else
            {
                // On a miss, the counters clear at once, while the slot sprites stay until
                // IKokeshiMiss has waited 0.8 s.
                kokeshicnt = 0;
                for (int i = 0; i < kokeshiin.Count; i++)
                { kokeshiin[i] = 0; }
                StartCoroutine(IKokeshiMiss());
            }
        }
    }

    IEnumerator IKokeshiMiss()
    {
        //こける戻す
        yield return new WaitForSeconds(0.8f);
        GetItem.ItemGet("item_4_kokeshi_a_2", "こけし2");
        GetItem.ItemGet("item_4_kokeshi_a_1", "こけし1");
        GetItem.ItemGet("item_4_kokeshi_a_4", "こけし4", true);
        GetItem.ItemGet("item_4_kokeshi_a_3", "こけし3");
        for (int i = 0; i < bg.kokeshiobjs.Count; i++)
        {
            // Slots return to kokeshis[0]. A slot accepts a doll again only if that sprite is
            // named "透明".
            bg.kokeshiobjs[i].sprite = bg.kokeshis[0];
        }
        TextWindowShow_Common("開かない(佐吉)");
    }

    IEnumerator IKokeshiAfter()
    {
        yield return new WaitForSeconds(0.5f);
        AudioController.Play("lock_open");
        yield return TextWindowEventShow_Common("入力の正解または鍵を開ける(佐吉)");
        EventLock(true, true);
        yield return new WaitForSeconds(0.5f);
        // The flag is set before the box opens, so clicks on the slots cannot play the open
        // animation again.
        isshoeopen = true;
        AudioController.Play("door_open");
        bg.shoeboxunder.Play("open");
    }

    public void KokeshiAnimaEnd()
    {
        // The key becomes clickable only when the box animation ends. The input lock taken before
        // the opening is released here.
        item.woodkey.IsColl=true;
        EventLock(false, true);
    }

    public void CloseShoeBox()
    {
        isshoeopen = false;
        // Restores the door position recorded in IInit, so the next opening starts from the closed
        // pose.
        bg.shoedoor.position = shoeclose;
    }

    public void OnItemWoodKey()
    {
        item.woodkey.IsActive = false;
        GetItem.ItemGet("item_4_key", "木の鍵", true);
        stagebehavior.OnBgUpShow("木の鍵");
        TextWindowShow_Stage("木板の鍵ゲット");
    }

    public void OnUpDoorInput()
    {
        // Once the key is mounted, or when anything other than "木の鍵" is selected, clicking opens
        // the "ドアテンキー" close-up. Only the key itself mounts it and activates inputbtn.
        if(bg.doorkey.IsActive)
        {
            stagebehavior.OnBgUpShow("ドアテンキー");
        }
        else if(GetItem.SelectedItem == "木の鍵")
        {
            GetItem.ItemUsed("木の鍵");
            bg.doorkey.IsActive = true;
            bg.inputbtn.IsActive = true;
            TextWindowShow_Stage("木板の鍵セット");
        }
        else
        {
            stagebehavior.OnBgUpShow("ドアテンキー");
        }

    }

    private void Input_OnCheck(string value)
    {
        // Ordinal string equality with answertall. A wrong value leaves the PointLock open for
        // another try without any message.
        if (answertall == value)
        {
            input.IsAnswer = true;
            EventLock(true, true);
            StartCoroutine(IDoorOpen());
        }
    }

    IEnumerator IDoorOpen()
    {
        // Same sequence as the other stages: unlock sound, common text, close-ups shut, then the
        // door animation and the swap from the closed door object to the open one.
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
        // The end of the door animation calls this, and IClear runs the clear presentation.
        StartCoroutine(IClear());
    }
}
