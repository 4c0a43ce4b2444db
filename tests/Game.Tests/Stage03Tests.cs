/*
 * Plays Stage03 from boot to the clear screen. Tweened and Fader build objects that stay off until
 * the manager runs them and then call a handler when they finish. The builder wires these objects,
 * a wire bg object, the window and cloth tweens and a three-key CountLock with answer 2, 0, 1 into
 * the manager through private fields. The walkthrough checks the scissors carried over from
 * Stage01. It then cuts the wire, opens the bag, cleans the window and the kettle, fails the lock
 * once, opens it and reaches the clear.
 */
using System.Collections.Generic;
using System.Linq;
using EscapeSystem;
using StageExtension;
using TweenExtension;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Stage03Tests : EngineTest
    {
        // A stage object whose NGUI tween, once finished, calls the handler the scene wires to it.
        static TweenObject Tweened(string name, Transform parent, EventDelegate.Callback finished)
        {
            var t = StageScenes.Make<TweenObject>(name, parent);
            var tween = StageScenes.Add<TweenPosition>(t.gameObject, "duration", 0.5f);
            // The tween is off at build time so it runs only when the manager starts it.
            tween.enabled = false;
            tween.onFinished.Add(finished);
            return t;
        }

        /// <summary>
        /// Builds a fader with its own collider on a separate "&lt;name&gt;coll" object. The fader
        /// stays off until started, and finished is added to OnFinish as a persistent listener.
        /// </summary>
        static SpriteGroupTweenAlpha Fader(string name, Transform parent, UnityEngine.Events.UnityAction finished)
        {
            var f = StageScenes.Make<SpriteGroupTweenAlpha>(name, parent, "coll", StageScenes.Add<BoxCollider2D>(StageScenes.Go(name + "coll", parent)));
            f.enabled = false;
            f.OnFinish.AddPersistentListener(finished);
            return f;
        }

        [Fact]
        public void J15_Stage03()
        {
            Stage03 m = null; Stage03.Bg bg = null; BgObjEvent wire = null; CountLock doorlock = null; Animator door = null;
            var s = StageScenes.Register("Stage03", typeof(Stage03), sc =>
            {
                m = (Stage03)sc.Manager;
                var room = sc.Room("廊下_南", "廊下_南", true).transform;
                foreach (var up in new[] { "ペンチ", "袋包み", "布とメモ" })
                    sc.Room("アップ", up);
                var item = UnityHost.GetField<Stage03.Item>(m, "item");
                bg = UnityHost.GetField<Stage03.Bg>(m, "bg");
                // The pliers list holds a single bg object from the room's group.
                item.pliers = new BgObjEventList();
                item.pliers.Add(sc.BgObj(room.GetComponent<BgObjGroup>(), "pliers"));
                item.cloth = StageScenes.Make<SpriteRenderer>("clothitem", room);
                bg.window_dirt = StageScenes.Make<SpriteRenderer>("dirt", room);
                bg.wind = StageScenes.Go("wind", room);
                bg.wind.SetActive(false);
                bg.cloth = Tweened("cloth", room, m.ClothTweenFinish);
                wire = sc.BgObj(room.GetComponent<BgObjGroup>(), "wire");
                doorlock = StageScenes.KeyLock("doorlock", sc.Room("アップ", "ドアロック").transform, 3);
                // Set takes name-value pairs and assigns the manager's private fields of those
                // names. That covers both faders, the window tween, the wire, the door, the lock
                // and its answer 2, 0, 1.
                StageScenes.Set(m, "window_dirt", Fader("windowdirt", room, m.WindowDirtTweenFinish), "kettle_dirt", Fader("kettledirt", room, m.KettleTweenFinish),
                    "window", Tweened("window", room, m.WindowTweenFinish), "wire", wire, "door", door = StageScenes.Make<Animator>("door", room),
                    "doorlock", doorlock, "doorlock_answer", new List<int> { 2, 0, 1 });
            });
            s.ItemSprites("item_1_scissors", "item_3_pliers", "item_3_cloth_1", "item_3_cloth_2", "item_3_paper");
            s.Text("共通", "開かない(さくら)", "開かない");
            Assert.True(s.Boot());
            // Boot is complete once "bgm" has played, the text window has closed and the
            // background no longer collides.
            Assert.True(s.RunSending(() => AudioController.Played.Contains("bgm") && !s.TextWindow.IsActive && s.Bg.IsColl == false));
            ItemBox Item(string tag) => s.ItemBoxes.First(b => b.IsItem && b.ItemUpobjTag == tag);
            bool Has(string tag) => s.ItemBoxes.Any(b => b.IsItem && b.ItemUpobjTag == tag);
            void Play(float seconds = 3f) => s.RunSending(() => false, seconds);
            Assert.True(Has("ハサミ"));                             // brought from Stage01

            m.OnGetPliers(); Play();
            Item("ペンチ").OnItem();
            m.OnBg01Window();                                      // the wire cut, the window slides, the wind blows the cloth in
            // The bag is added only after the window tween and cloth tween have both run, so the
            // test waits for it.
            Assert.True(s.RunSending(() => Has("袋包み")));
            Assert.False(wire.IsActive);
            Assert.True(bg.wind.activeSelf);
            Play();
            Item("ハサミ").OnItem();
            m.OnTsutsumi();
            // Cutting the bag with the scissors gives "布" and "メモ" and removes "袋包み".
            Assert.True(s.RunSending(() => Has("布") && Has("メモ") && !Has("袋包み")));
            Play();
            Item("布").OnItem();
            m.OnBg03_Window();
            // Cleaning hides the window dirt renderer once its fader has finished.
            Assert.True(s.RunSending(() => !bg.window_dirt.enabled));
            Play();
            m.OnKettle();                                          // the cloth still in hand, then used up
            // The kettle fader is a private field, so it is read back by name to check that it
            // finished.
            Assert.True(s.RunSending(() => UnityHost.GetField<SpriteGroupTweenAlpha>(m, "kettle_dirt").IsFinished));
            Assert.False(Has("布"));
            Play();

            s.Behavior.OnBgUpShow("ドアロック");
            // Tapping 0, 1, 2 does not match 2, 0, 1, so the lock reports an error and shows
            // "開かない".
            foreach (var k in new[] { 0, 1, 2 }) doorlock.OnButtonTap(k);
            Assert.Equal("開かない", UnityHost.GetField<UI.UITextWindowLabel>(s.TextWindow, "windowlabel").Label);
            Assert.True(doorlock.IsError);
            Play();
            // A wrong entry must not start the door animation.
            Assert.Null(door.CurrentState);
            // The close-up is shown again before the second attempt.
            s.Behavior.OnBgUpShow("ドアロック");
            foreach (var k in new[] { 2, 0, 1 }) doorlock.OnButtonTap(k);
            Assert.True(doorlock.IsAnswer);
            // The correct order opens the lock, and the door animator then reaches "open".
            Assert.True(s.RunSending(() => door.CurrentState == "open"));
            // Opening the door alone does not clear the stage; the open clip's event has to fire
            // first.
            Assert.Equal(0, PlayerPrefs.GetInt("stage3_clear", 0));
            m.DoorAnimaFinish();                                   // the open clip's event
            Assert.True(s.RunSending(() => s.Clear.IsActive && s.Clear.GetComponentInChildren<BoxCollider2D>().enabled));
            s.Clear.OnClearButton();
            Assert.True(s.RunSending(() => s.Clear.IsClearScreen));
            Assert.Equal(1, PlayerPrefs.GetInt("stage3_clear", 0));
            // Clearing Stage03 also unlocks Stage04.
            Assert.Equal(1, PlayerPrefs.GetInt("stage4_release", 0));
        }
    }
}
