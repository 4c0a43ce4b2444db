/*
 * Runs stage one. IInit sets up the backgrounds, the location, the clear-screen fade and the
 * box-lock handlers, and IFadeEnd plays the opening text and starts the music. The public handlers
 * give and consume items through GetItem to advance the puzzles: BallAnimaFinish makes the key
 * collidable, the box and cloth combine, the wrapped box yields scissors, and the scissors are
 * used on the ball. The box locks report to BoxLockCheck, which marks every lock solved on a
 * match. OnGetMemo starts IClear, which shows the closing text, hides the banner and starts the
 * clear screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Malee;

using EscapeSystem;
using StageExtension;
using UI;
using AdExtension;

public class Stage01 : BaseGameManager
{
    [SerializeField]
    private Item item;

    [SerializeField]
    private Bg bg;

    [SerializeField]
    private List<int> boxlock_answer;

    [Serializable]
    public class Item
    {
        public BgObjEvent key;
        public BgObjEvent memo;
        public BgObjEvent cloth;
        public BgObjEvent kimono;
        public BgObjEvent box;
    }

    /// <summary>
    /// boxlocks and boxs are paired by index: OnBoxCover(i) checks boxlocks[i] and opens boxs[i].
    /// </summary>
    [Serializable]
    public class Bg
    {
        public Animator ball_anima;
        public FrontAndBack ball;
        public List<SpriteLock> boxlocks;
        public List<Box> boxs;
        public SpriteGroupTweenAlpha fader;
    }

    protected override IEnumerator IInit()
    {
        yield return base.IInit();

        BgMove("さくらの部屋", "さくらの部屋");

        stagebehavior.Init(this);
        stagebehavior.SetLocation("さくらの部屋");

        // With a positive fade time and clearanima set, the clear screen is prepared to fade and
        // then call EventStart. IClear repeats this check to choose FadeStart or EventStart.
        if (fadetime > 0 && clearanima)
        {
            GetClear.FadeInit(fadetime, GetClear.EventStart);
        }

        // IClean runs when the clear screen shows; it cleans dust and then calls the passed
        // continuation.
        GetClear.OnShow += IClean;

        OnBgShowEvent += (string bgtag) =>
        {
            OnBgShow(bgtag);
        };

        OnBgCloseEvent += (string bgtag) =>
        {
            OnBgClose(bgtag);
        };

        // Every lock reports to the same BoxLockCheck, so a change on any lock compares the values
        // it passes against boxlock_answer.
        for (int i = 0; i < bg.boxlocks.Count; i++)
        {
            bg.boxlocks[i].OnCheck += BoxLockCheck;
        }
    }

    protected override IEnumerator IFadeEnd()
    {
        bg.fader.IsRender = true;

        stagebehavior.OnBgUpNoEventShow("さくらの部屋の窓(イベント)", false);

        // Input is relocked after each awaited step so it stays blocked through the whole intro;
        // IFadeOutFinish is where this class releases the toolbar lock.
        EventLock(ToolBarType.All, true);
        yield return base.IFadeEnd();

        yield return TextWindowEventShow_Stage("ステージ開始");

        EventLock(ToolBarType.All, true);
        // The callback closes the window close-up shown above and relocks input during the camera
        // transition.
        yield return CameraFade.Trans(1f, () =>
        {
            AllBgUpClose();
            EventLock(ToolBarType.All, true);
        });

        yield return TextWindowEventShow_Stage("ステージ開始1");
        EventLock(ToolBarType.All, true);
        yield return CoroutineCommon.Wait(0.5f);
        AudioController.PlayMusic("bgm");

        bg.fader.Play();
    }

    private IEnumerator IClean(System.Action action)
    {
        yield return IDustClean();
        yield return null;
        // action may be null, so it is invoked only when given.
        if (action != null)
            action();
    }

    IEnumerator IClear()
    {
        yield return CoroutineCommon.Wait(0.5f);
        EventLock(ToolBarType.All, true);

        yield return TextWindowEventShow_Stage("ステージ終了");

        AllBgUpClose();

        EventLock(ToolBarType.All, true);
        yield return CoroutineCommon.Wait(1f);

        yield return TextWindowEventShow_Stage("ステージ終了2");
        EventLock(ToolBarType.All, true);

        // The banner is hidden only when an AdManager exists and the remove-ads flag is false.
        if (AdManager.Instance != null && !IAPExtention.GetRemoveAdsFlug())
        {
            AdManager.Instance.BannerHide();
        }
        stagebehavior.BGMStop();

        yield return null;

        if (fadetime > 0 && clearanima)
        {
            GetClear.FadeStart();
        }
        else
        {
            GetClear.EventStart();
        }
    }

    private void OnBgShow(string bgtag)
    {
    }

    private void OnBgClose(string bgtag)
    {
    }

    protected override void ItemUpEvent(string itemuptag)
    {
        base.ItemUpEvent(itemuptag);
    }

    protected override void UpCloseEvent(string upobjtag)
    {
        base.UpCloseEvent(upobjtag);
    }

    /// <summary>
    /// Arrow buttons are refreshed by stagebehavior in place of the base logic.
    /// </summary>
    protected override void MoveButtonSwitch()
    {
        stagebehavior.ArrowButtonCheck();
    }

    public void FadeOutFinish()
    {
        StartCoroutine(IFadeOutFinish());
    }

    IEnumerator IFadeOutFinish()
    {
        yield return TextWindowEventShow_Stage("ステージ開始2");

        EventLock(ToolBarType.All, true);
        yield return null;
        EventLock(ToolBarType.All, false);
    }

    public void OnGetBox()
    {
        item.box.IsActive = false;
        GetItem.ItemGet("item_1_box", "箱", true);
        stagebehavior.OnBgUpNoEventShow("箱");
        TextWindowShow_Stage("箱をゲット");
    }

    public void OnGetCloth()
    {
        item.cloth.IsActive = false;
        GetItem.ItemGet("item_1_wrapping_cloth_1", "風呂敷", true);
        stagebehavior.OnBgUpNoEventShow("風呂敷");
        TextWindowShow_Stage("風呂敷をゲット");
    }

    public void OnBoxCover(int index)
    {
        // With the cloth selected, box 0 combines with it instead of opening. Otherwise an
        // unsolved lock shows its close-up, with a tag built from the lock prefix and index + 1 (1
        // for index 0), and a solved lock opens boxs[index] with sound.
        if (GetItem.SelectedItem == "風呂敷" && index == 0)
        {
            OnBoxAndCloth();
        }
        else if (!bg.boxlocks[index].IsAnswer)
        {
            string id = PublicMethod.StringBuild("箱のロック", index + 1);
            stagebehavior.OnBgUpShow(id);
        }
        else
        {
            bg.boxs[index].OnOpen(true);
        }
    }

    public void OnBoxAndCloth()
    {
        // Combining works both ways: the box item selected on the cloth view, or the cloth item on
        // the box view. Any other pairing does nothing.
        bool boxoncloth = GetItem.SelectedItem == "箱" && StageTag == "風呂敷";
        bool clothonbox = GetItem.SelectedItem == "風呂敷" && StageTag == "箱";

        if (boxoncloth || clothonbox)
        {
            // Both source items are consumed and replaced by one wrapped-box item.
            GetItem.ItemUsed("箱", "風呂敷");
            GetItem.ItemGet("item_1_wrapping_cloth_2", "箱(風呂敷)", true);
            AllBgUpClose();
            stagebehavior.OnBgUpShow("箱(風呂敷)");
            TextWindowShow_Stage("箱に風呂敷を使用");
        }
    }

    public void OnBall()
    {
        // The session flag lets the roll animation play only on the first tap; later taps show the
        // ball close-up.
        if (!Session.GetBool("st1_ball_anima"))
        {
            Session.SetBool("st1_ball_anima", true);
            // Input stays locked until BallAnimaFinish releases it and makes the key collidable.
            EventLock(true, true);
            bg.ball_anima.Play("roll");
        }
        else
        {
            stagebehavior.OnBgUpShow("さくらの部屋のまりアップ");
        }
    }

    public void BallAnimaFinish()
    {
        item.key.IsColl = true;
        EventLock(false, true);
    }

    public void OnGetKey()
    {
        item.key.IsActive = false;
        GetItem.ItemGet("item_1_key", "カギ", true);
        stagebehavior.OnBgUpNoEventShow("カギ");
        TextWindowShow_Common("鍵(さくら)");
    }

    public void OnUseKey(BgObjEvent obj)
    {
        if (GetItem.SelectedItem == "カギ")
        {
            // Turning off obj's collider stops the lock from being used again; any other selection
            // only shows the won't-open text.
            obj.IsColl = false;
            GetItem.ItemUsed("カギ");
            stagebehavior.OnBgUpHide("カギ");
            AudioController.Play("lock_open");
            TextWindowShow_Common("入力の正解または鍵を開ける(さくら)");
        }
        else
        {
            TextWindowShow_Common("開かない(さくら)");
        }
    }

    public void OnGetKimono()
    {
        item.kimono.IsActive = false;
        GetItem.ItemGet("item_1_cloth", "着物", true);
        stagebehavior.OnBgUpShow("着物");
        TextWindowShow_Stage("袋帯をゲット");
    }

    public void OnGetScissors()
    {
        // Both box items are marked used before the scissors are given.
        GetItem.ItemUsed("箱", "箱(風呂敷)");
        GetItem.ItemGet("item_1_scissors", "ハサミ", true);
        AllBgUpClose();
        stagebehavior.OnBgUpShow("ハサミ");
        TextWindowShow_Stage("ハサミをゲット");
    }

    public void OnUseScissors()
    {
        if (GetItem.SelectedItem == "ハサミ")
        {
            // After the scissors go through ItemUsedToFrame, the ball is flipped to its front.
            GetItem.ItemUsedToFrame("ハサミ");
            bg.ball.OnFront();
            TextWindowShow_Stage("鞠にハサミ");
        }
        else
        {
            TextWindowShow_Stage("鞠アップ");
        }
    }

    public void OnGetMemo()
    {
        stagebehavior.OnBgUpNoEventShow("メモ");
        // IClear never releases this lock, so input stays blocked through the ending.
        EventLock(true, true);
        StartCoroutine(IClear());
    }

    void BoxLockCheck(List<int> values)
    {
        // On a match every lock is marked solved, so OnBoxCover opens boxes from then on, and
        // input stays locked until IBoxOpen finishes.
        if (values.ListEqual(boxlock_answer))
        {
            EventLock(true, true);
            for (int i = 0; i < bg.boxlocks.Count; i++)
            {
                bg.boxlocks[i].IsAnswer = true;
            }

            StartCoroutine(IBoxOpen());
        }
    }

    IEnumerator IBoxOpen()
    {
        // Waits on stagebehavior's audio-length wait for the unlock sound before unlocking input
        // and showing the success text.
        yield return stagebehavior.IAudioLengthWait("lock_open", 0.5f);
        EventLock(false, true);
        TextWindowShow_Common("入力の正解または鍵を開ける(さくら)");
    }
}
