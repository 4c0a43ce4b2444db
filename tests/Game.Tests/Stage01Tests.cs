/*
 * Plays Stage01 from boot to the clear screen. The Register callback builds a minimal scene for
 * this. It has the main room and a close-up room for each tag, and the manager's Item and Bg
 * objects are filled with bg objects. It also has a three-button SpriteLock with answer 1, 2, 0,
 * and a fader whose finish calls FadeOutFinish. The test then calls the manager's handlers in
 * puzzle order, using Item to select held items and Play to advance frames so tweens and text
 * windows can finish. It ends by checking the clear prefs.
 */
using System.Collections.Generic;
using System.Linq;
using EscapeSystem;
using StageExtension;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Stage01Tests : EngineTest
    {
        [Fact]
        public void J13_Stage01()
        {
            // These stay null until the builder callback assigns them. The walkthrough reads them
            // only after Boot succeeds.
            Stage01 m = null; Stage01.Item item = null; GameObject opened = null; Stage01.Bg bg = null; BgObjEvent drawer = null; SpriteLock boxlock = null;
            var s = StageScenes.Register("Stage01", typeof(Stage01), sc =>
            {
                m = (Stage01)sc.Manager;
                var room = sc.Room("さくらの部屋", "さくらの部屋", true);
                // Each tag gets a close-up room under "アップ". Item(), StageTag and the held-item
                // checks later look up these same strings.
                foreach (var up in new[] { "さくらの部屋の窓(イベント)", "箱", "風呂敷", "箱(風呂敷)", "箱のロック1", "カギ", "着物", "ハサミ", "メモ" })
                    sc.Room("アップ", up);
                item = UnityHost.GetField<Stage01.Item>(m, "item");
                bg = UnityHost.GetField<Stage01.Bg>(m, "bg");
                item.key = sc.BgObj(room, "key"); item.memo = sc.BgObj(room, "memo"); item.cloth = sc.BgObj(room, "cloth");
                item.kimono = sc.BgObj(room, "kimono"); item.box = sc.BgObj(room, "box", 2, 0);
                // Tapping the box raises its "upevent", which calls OnGetBox. The first tap in the
                // walkthrough relies on this.
                StageScenes.Wire(item.box, "upevent", m.OnGetBox);
                drawer = sc.BgObj(room, "drawer");
                bg.ball_anima = StageScenes.Make<Animator>("ball", room.transform);
                bg.ball = StageScenes.Make<FrontAndBack>("ballfb", room.transform, "front", StageScenes.Go("front"), "back", StageScenes.Go("back"));
                // The open-state object is kept so the test can check that the second OnBoxCover,
                // after the lock is solved, shows it.
                bg.boxs = new List<Box> { StageScenes.Make<Box>("box0", room.transform, "close", StageScenes.Go("close"), "open", opened = StageScenes.Go("open")) };
                boxlock = StageScenes.Make<SpriteLock>("lock", room.transform);
                var buttons = UnityHost.GetField<ButtonSpriteList>(boxlock, "buttons");
                for (int i = 0; i < 3; i++)
                {
                    // Each button gets one of three marks. If each tap advances a button's mark by
                    // one from 0, then the taps below (button 0 once, button 1 twice, button 2
                    // never) give 1, 2, 0.
                    boxlock.sprites.Add(Sprite.Create("mark" + i));
                    var b = StageScenes.Make<ButtonSprite>("key" + i, boxlock.transform);
                    StageScenes.Set(b, "render", StageScenes.Add<SpriteRenderer>(b.gameObject), "coll2d", StageScenes.Add<BoxCollider2D>(b.gameObject));
                    buttons.Add(b);
                }
                bg.boxlocks = new List<SpriteLock> { boxlock };
                UnityHost.SetField(m, "boxlock_answer", new List<int> { 1, 2, 0 });
                bg.fader = StageScenes.Make<SpriteGroupTweenAlpha>("fader", room.transform, "tween_groups", new List<SpriteRenderer>());
                // The fader stays off until the manager starts it. Its OnFinish then calls
                // FadeOutFinish.
                bg.fader.enabled = false;
                bg.fader.OnFinish.AddPersistentListener(m.FadeOutFinish);
            });
            s.ItemSprites("item_1_box", "item_1_wrapping_cloth_1", "item_1_wrapping_cloth_2", "item_1_key", "item_1_cloth", "item_1_scissors");
            // The manager shows this label when the drawer is tried with nothing selected, and the
            // assertion after that try compares against it.
            s.Text("共通", "開かない(さくら)", "開かない");
            Assert.True(s.Boot());
            // Boot is complete once the intro fade has finished, the text window has closed and
            // the background no longer collides.
            Assert.True(s.RunSending(() => bg.fader.IsFinished && !s.TextWindow.IsActive && s.Bg.IsColl == false));
            // First throws when no held item has the tag, so a missing item fails the test at that
            // point.
            ItemBox Item(string tag) => s.ItemBoxes.First(b => b.IsItem && b.ItemUpobjTag == tag);
            // The condition is never true, so each call always runs the full number of seconds.
            void Play(float seconds = 3f) => s.RunSending(() => false, seconds);

            s.TapBg(item.box); Play();                              // the box, tapped
            Assert.False(item.box.IsActive);
            m.OnGetCloth(); Play();
            Item("風呂敷").OnItem(); Item("風呂敷").OnItem();      // the cloth's close-up
            Item("箱").OnItem();                                   // the box selected, used on it
            m.OnBoxAndCloth(); Play();
            // Combining uses up both the box and the cloth, which leaves only "箱(風呂敷)" held.
            Assert.Equal(new[] { "箱(風呂敷)" }, s.ItemBoxes.Where(b => b.IsItem).Select(b => b.ItemUpobjTag));
            Item("箱(風呂敷)").OnItem(); Item("箱(風呂敷)").OnItem();
            // Before the lock is solved, tapping the cover opens the lock close-up instead of the
            // box.
            m.OnBoxCover(0);
            Assert.Equal("箱のロック1", m.StageTag);
            boxlock.OnButtonKey(0); boxlock.OnButtonKey(1);
            Assert.False(boxlock.IsAnswer);
            boxlock.OnButtonKey(1); Play();                        // 1,2,0
            Assert.True(boxlock.IsAnswer);
            m.OnBoxCover(0);
            Assert.True(opened.activeSelf);
            m.OnGetScissors(); Play();
            m.OnBall();
            Assert.Equal("roll", bg.ball_anima.CurrentState);
            // Clips do not play here, so the roll clip's event handler is called directly.
            m.BallAnimaFinish();                                   // the roll clip's event
            m.OnGetKey(); Play();

            m.OnUseKey(drawer);                                    // nothing selected: it stays shut
            Assert.Equal("開かない", UnityHost.GetField<UI.UITextWindowLabel>(s.TextWindow, "windowlabel").Label);
            // A failed try leaves the drawer collidable, so it can be tapped again.
            Assert.True(drawer.IsColl);
            // This lets the "開かない" text window close before the key is selected.
            Play();
            Item("カギ").OnItem();
            m.OnUseKey(drawer); Play();
            Assert.False(drawer.IsColl);
            m.OnGetKimono(); Play();
            Item("ハサミ").OnItem();
            m.OnUseScissors(); Play();
            Assert.False(bg.ball.IsFront);
            // Nothing before the memo may mark the stage as cleared.
            Assert.Equal(0, PlayerPrefs.GetInt("stage1_clear", 0));

            m.OnGetMemo();
            // The clear button can only be tapped once its collider is enabled.
            Assert.True(s.RunSending(() => s.Clear.IsActive && s.Clear.GetComponentInChildren<BoxCollider2D>().enabled));
            s.Clear.OnClearButton();
            Assert.True(s.RunSending(() => s.Clear.IsClearScreen));
            Assert.Equal(1, PlayerPrefs.GetInt("stage1_clear", 0));
            // Clearing Stage01 also unlocks Stage02.
            Assert.Equal(1, PlayerPrefs.GetInt("stage2_release", 0));
        }
    }
}
