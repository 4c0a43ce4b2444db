/*
 * Plays Stage02 from boot to the clear screen. The builder makes the entrance room and the
 * close-up rooms, and fills the manager's Item and Bg objects. The Bg objects include hidden "use"
 * renderers. The builder also adds a cane tween whose finish calls CaneTweenFinished, a draggable
 * vase with a drop target, a two-digit numeric text lock with answer "31" and a door animator. The
 * walkthrough covers a failed fitting, getting the cane, combining frame and paper, dragging the
 * vase with simulated mouse steps, a wrong and then a right lock entry, and the clear.
 */
using System.Linq;
using EscapeSystem;
using StageExtension;
using TweenExtension;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Stage02Tests : EngineTest
    {
        [Fact]
        public void J14_Stage02()
        {
            Stage02 m = null; Stage02.Bg bg = null; BgObjEvent frame = null;
            var s = StageScenes.Register("Stage02", typeof(Stage02), sc =>
            {
                m = (Stage02)sc.Manager;
                var room = sc.Room("玄関", "玄関", true);
                foreach (var up in new[] { "杖", "金具", "額縁", "紙", "額紙", "額縁拡大" })
                    sc.Room("アップ", up);
                var item = UnityHost.GetField<Stage02.Item>(m, "item");
                bg = UnityHost.GetField<Stage02.Bg>(m, "bg");
                item.fitting = sc.BgObj(room, "fitting"); item.cane = sc.BgObj(room, "cane");
                item.frame = frame = sc.BgObj(room, "frame"); item.paper = sc.BgObj(room, "paper");
                // Each name makes a child object and stores it in the Bg field of the same name,
                // so these names must match the field names.
                foreach (var n in new[] { "dooropen", "doorclose", "frame", "paper", "vase", "vasebefore" })
                    UnityHost.SetField(bg, n, StageScenes.Go(n, room.transform));
                // Only "doorclose" and "vasebefore" start out visible.
                bg.dooropen.SetActive(false); bg.frame.SetActive(false); bg.paper.SetActive(false); bg.vase.SetActive(false);
                bg.fittinguse = sc.BgObj(room, "fittinguse"); bg.frameuse = sc.BgObj(room, "frameuse");
                bg.framepaper = sc.BgObj(room, "framepaper"); bg.framevase = sc.BgObj(room, "framevase");
                // The renderers start off, so the later IsRender checks show that the manager
                // turned them on.
                foreach (var o in new[] { bg.fittinguse, bg.frameuse, bg.framepaper, bg.framevase }) o.GetSpriteRenderer.enabled = false;
                bg.caneuse = StageScenes.Make<TweenObject>("caneuse", room.transform);
                var tween = StageScenes.Add<TweenPosition>(bg.caneuse.gameObject, "duration", 0.5f);
                tween.to = new Vector3(1, 0, 0);
                // The 0.5 s tween is off at build time. When the manager runs it, its finish calls
                // CaneTweenFinished.
                tween.enabled = false;
                tween.onFinished.Add(m.CaneTweenFinished);
                bg.caneuse.gameObject.SetActive(false);
                // The vase starts at (-3, -1) and is dragged with the bg camera with no limit. The
                // drop target "vasedrag" sits at (3, 1).
                m.vase = StageScenes.Add<DragMoveObject>(StageScenes.Go("vase", room.transform, -3, -1), "viewcamera", sc.BgCam, "limit_on", false);
                StageScenes.Set(m.vase, "self", m.vase.transform, "coll", StageScenes.Add<BoxCollider2D>(m.vase.gameObject));
                m.vasedrag = StageScenes.Add<BoxCollider2D>(StageScenes.Go("vasedrag", room.transform, 3, 1));
                // The input has 2 digits of NUMBER type, and the manager compares it against
                // answertext "31".
                m.input = StageScenes.TextLock("input", sc.Room("アップ", "入力").transform, 2, "inputtype", Text3DLock.InputType.NUMBER);
                m.answertext = "31";
                m.door = StageScenes.Make<Animator>("door", room.transform);
            });
            s.ItemSprites("item_2_cane", "item_2_fittings", "item_2_frame", "item_2_paper_1", "item_2_paper_2");
            s.StageText("金具が取れない", "取れない");
            Assert.True(s.Boot());
            // Boot is complete once "bgm" has played, the text window has closed and the
            // background no longer collides.
            Assert.True(s.RunSending(() => AudioController.Played.Contains("bgm") && !s.TextWindow.IsActive && s.Bg.IsColl == false));
            ItemBox Item(string tag) => s.ItemBoxes.First(b => b.IsItem && b.ItemUpobjTag == tag);
            void Play(float seconds = 3f) => s.RunSending(() => false, seconds);

            m.OnItemFittingEffect();                               // bare hands: the fitting stays
            Assert.Equal("取れない", UnityHost.GetField<UI.UITextWindowLabel>(s.TextWindow, "windowlabel").Label);
            Play();
            // Getting the cane first is what lets the second fitting try succeed.
            m.OnItemCane(); Play();
            Item("杖").OnItem();
            m.OnItemFittingEffect();
            // The fitting appears only after the cane's tween finishes, so the test waits for that
            // instead of a fixed time.
            Assert.True(s.RunSending(() => s.ItemBoxes.Any(b => b.ItemUpobjTag == "金具")));   // the cane's tween, then its finish
            Play();
            Item("金具").OnItem();
            m.OnUseFitting(); Play();
            Assert.True(bg.fittinguse.IsRender);
            m.OnItemFrame(); Play();
            m.OnItemPaper(); Play();
            Item("額縁").OnItem(); Item("額縁").OnItem();
            Item("紙").OnItem();
            // With the frame's close-up open and the paper selected, this combines the two into
            // "額紙".
            m.OnUpItemFrame(); Play();
            Item("額紙").OnItem();
            m.OnUseFrame(); Play();
            Assert.True(bg.framepaper.IsRender && bg.paper.activeSelf);

            // Each Step runs one frame. That way the drag sees the press on the vase, then the
            // move to the target with the button still held, then the release.
            Input.SetMouse(s.BgScreen(m.vase), true);              // the vase dragged under the frame
            UnityHost.Step();
            Input.SetMouse(s.BgScreen(m.vasedrag), true);
            UnityHost.Step();
            Input.SetMouse(s.BgScreen(m.vasedrag), false);
            UnityHost.Step();
            Assert.True(bg.vase.activeSelf && bg.framevase.IsRender && !m.vase.IsColl);

            s.Behavior.OnBgUpShow("入力");                        // the door's lock close-up
            // If each tap adds one to a digit, three taps on digit 0 give "30".
            for (int i = 0; i < 3; i++) m.input.OnTextMesh(0);    // "30": the door stays shut
            Play();
            Assert.False(m.input.IsAnswer);
            // A wrong entry must not start the door animation.
            Assert.Null(m.door.CurrentState);
            m.input.OnTextMesh(1);                                 // "31"
            Assert.True(s.RunSending(() => m.door.CurrentState == "open"));
            // Opening the door swaps which door object is active.
            Assert.True(bg.dooropen.activeSelf && !bg.doorclose.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("stage2_clear", 0));
            m.DoorAnimaFinish();                                   // the open clip's event
            Assert.True(s.RunSending(() => s.Clear.IsActive && s.Clear.GetComponentInChildren<BoxCollider2D>().enabled));
            s.Clear.OnClearButton();
            Assert.True(s.RunSending(() => s.Clear.IsClearScreen));
            Assert.Equal(1, PlayerPrefs.GetInt("stage2_clear", 0));
            // Clearing Stage02 also unlocks Stage03.
            Assert.Equal(1, PlayerPrefs.GetInt("stage3_release", 0));
        }
    }
}
