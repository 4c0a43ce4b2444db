/*
 * Checks the shared stage machinery on a minimal Stage01: boot wiring, tap dispatch, room moves,
 * the close-up history, the up-screen, items, pause and quit, lookups and the bars. Stage01 builds
 * the scene and lets each fact add its own rooms and objects. Ready boots it, plays the intro
 * until the BGM starts, ends the fader and waits until the stage is free. Each fact then acts on
 * the returned StageScenes and asserts the manager's state, the UI, and what the audio, ad and
 * session records show. Every fact uses this order: build, then Ready or Boot, then act.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EscapeSystem;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StageMachineryTests : EngineTest
    {
        // Stage01 with its first room (handed to `more`), the window close-up of its intro and the fader its intro plays.
        static StageScenes Stage01(Action<StageScenes, BgObjGroup> more = null) => StageScenes.Register("Stage01", typeof(Stage01), s =>
        {
            // The third argument marks the room shown at boot. The room-move test checks it is
            // active and the back button hidden there.
            var room = s.Room("さくらの部屋", "さくらの部屋", true);
            s.Room("アップ", "さくらの部屋の窓(イベント)");
            // The fader is set into Stage01.Bg by reflection. Ready later calls its finish handler
            // directly.
            UnityHost.GetField<Stage01.Bg>(s.Manager, "bg").fader = StageScenes.Make<SpriteGroupTweenAlpha>("Fader", s.Manager.transform);
            // `more` runs last, so a fact's objects are added after the room, the intro close-up
            // and the fader exist. It gets that room to place them in.
            more?.Invoke(s, room);
        });

        // Booted through the intro, then the fader's end (FadeOutFinish, as its finish event calls it): the stage is free.
        static StageScenes Ready(Action<StageScenes, BgObjGroup> more = null, Action<StageScenes> ui = null)
        {
            var s = Stage01(more);
            // BuildUI must be set before Boot so the `ui` hook applies when the UI is built.
            s.BuildUI = ui;
            Assert.True(s.Boot());
            // The intro has run through once the BGM plays; RunSending sends the intro's text on
            // while it waits.
            Assert.True(s.RunSending(() => AudioController.Played.Contains("bgm")));
            UnityHost.Call(s.Manager, "FadeOutFinish");
            // Free means the background takes taps, no text is showing and the bottom bar is up.
            Assert.True(s.RunSending(() => !s.Bg.IsColl && !s.TextWindow.IsActive && s.Bottombar.IsActive));
            return s;
        }

        /// <summary>
        /// Reads the text window's label field by reflection; it shows the line currently
        /// displayed.
        /// </summary>
        static string Label(StageScenes s) => UnityHost.GetField<UITextWindowLabel>(s.TextWindow, "windowlabel").Label;

        [Fact]
        public void J07_StageBoot()
        {
            var s = Stage01();
            // The stage text for "ステージ開始" is the intro line. The fact checks the window shows
            // "intro" right after boot.
            s.StageText("ステージ開始", "intro");
            Assert.True(s.Boot());
            var m = s.Manager;
            // Each manager getter must return the same object the harness built.
            Assert.Same(s.UI, m.GetUIManager);
            Assert.Same(s.ToolBar, m.GetToolBar);
            Assert.Same(s.Menu, m.GetMenu);
            Assert.Same(s.Clear, m.GetClear);
            Assert.Same(s.Hint, m.GetHint);
            Assert.Same(s.Bg, m.GetBgObj);
            Assert.Same(s.Up, m.GetUpScreen);
            Assert.Same(s.Input, m.GetInputEvent);
            Assert.Same(s.Items, m.GetItem);
            Assert.Same(s.Cameras, m.GetCameraCon);
            Assert.Same(s.TextWindow, m.GetTextWindow);
            Assert.Same(s.Behavior, m.stagebehavior);
            Assert.Contains("banner show 上段バナー", AdManager.History);
            var loaded = Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name);
            // The sound scene is not in the list, because its object moved to DontDestroyOnLoad
            // and the scene was unloaded.
            Assert.Equal(new[] { "Stage01", "UI", "OtherUI" }, loaded); // SoundControl went to DontDestroyOnLoad, its scene unloaded
            Assert.True(UnityHost.GetField<bool>(m, "clearanima"));
            Assert.InRange(UnityHost.GetField<float>(m, "fadetime"), 0.5f, 2f);
            Assert.Equal("さくらの部屋", s.Topbar.BgTagLabel);
            Assert.Equal("intro", Label(s));
            Assert.True(s.RunSending(() => AudioController.Played.Contains("bgm"), 20f));
            // Boot and the intro must log no exception or error.
            Assert.DoesNotContain(UnityHost.Log, l => l.StartsWith("Exception") || l.StartsWith("Error"));
        }

        [Fact]
        public void J08_TapDispatch()
        {
            // Records each wired event's name in the order it fires.
            var hits = new List<string>();
            BgObjEvent obj = null, bounce = null, under = null;
            UpObjEvent upobj = null;
            ParticleSystem fx = null;
            var s = Ready((st, room) =>
            {
                // The tap effect is switched on and given a particle system whose position the
                // test then reads.
                StageScenes.Set(st.Input, "tapeffectactive", InputEventTrigger.TapEffectActive.ON, "tapeffect", fx = StageScenes.Make<ParticleSystem>("TapFx", null));
                obj = st.BgObj(room, "obj", -2, 0);
                // Each of the five touch events records its own name.
                foreach (var e in new[] { "downevent", "upevent", "moveevent", "movedevent", "stayevent" })
                    StageScenes.Wire(obj, e, () => hits.Add(e));
                bounce = st.BgObj(room, "bounce", 2, 0);
                StageScenes.Set(bounce, "scaleswitch", BgObjEvent.ScaleSwitch.ON, "tweenscale", new Vector3(1.2f, 1.2f, 1f));
                StageScenes.Wire(bounce, "downevent", () => hits.Add("bounce"));
                // Placed at (3, -3.3), under the back button, to check that a UI collider blocks
                // the tap.
                under = st.BgObj(room, "under", 3, -3.3f); // where the back button lies
                StageScenes.Wire(under, "downevent", () => hits.Add("under"));
                upobj = st.UpObj(st.CloseUp("up"), "upobj");
                StageScenes.Wire(upobj, "downevent", () => hits.Add("up"));
            });

            s.TapBg(obj);
            // A plain tap fires only down and up.
            Assert.Equal(new[] { "downevent", "upevent" }, hits);
            // The tap effect moves to the touch point, at z = -1.
            Assert.True(Vector3.Distance(new Vector3(-2, 0, -1), fx.transform.position) < 0.01f); // the tap effect sits on the touch

            // a drag: down, move, held still, off the object, released there
            hits.Clear();
            var p = s.BgScreen(obj);
            StageScenes.Finger(p, TouchPhase.Began);
            UnityHost.Step();
            StageScenes.Finger(p, TouchPhase.Moved);
            UnityHost.Step(2);
            StageScenes.Finger(new Vector2(640, 360), TouchPhase.Moved);
            UnityHost.Step();
            StageScenes.Finger(new Vector2(640, 360), TouchPhase.Ended);
            UnityHost.Step();
            // Pressed, moved on the object, held, then moved off and released there: the press
            // ends in movedevent, not upevent.
            Assert.Equal(new[] { "downevent", "moveevent", "stayevent", "movedevent" }, hits);

            // a drag released on the object, then a new press held still: the press gets its stay
            hits.Clear();
            foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended, TouchPhase.Began, TouchPhase.Stationary, TouchPhase.Ended })
            {
                StageScenes.Finger(p, phase);
                UnityHost.Step();
            }
            // A drag released on the object ends in upevent. A new press held still then gets its
            // stayevent before its upevent.
            Assert.Equal(new[] { "downevent", "moveevent", "upevent", "downevent", "stayevent", "upevent" }, hits);

            // the press bounce: collider off and scaled until the tween is back
            hits.Clear();
            s.TapBg(bounce);
            Assert.Equal(new[] { "bounce" }, hits);
            // With the scale switch on, a press turns the object's collider off and scales it
            // toward 1.2. The collider comes back once the scale tween returns to one.
            Assert.False(bounce.IsColl);
            Assert.True(bounce.LocalScale.x > 1f);
            Assert.True(UnityHost.RunUntil(() => bounce.IsColl, 1f));
            Assert.Equal(Vector3.one, bounce.LocalScale);

            // nothing while the stage is locked, or under a UI collider
            hits.Clear();
            // No event fires while the stage is locked.
            s.Manager.EventLock(true);
            s.TapBg(obj);
            s.Manager.EventLock(false);
            // With the back button active its collider covers `under`, so that tap is dropped;
            // once it is hidden the same tap reaches `under`.
            s.Back.IsActive = true;
            s.TapBg(under);
            Assert.Empty(hits);
            s.Back.IsActive = false;
            s.TapBg(under);
            Assert.Equal(new[] { "under" }, hits);

            // an open up-screen takes the taps; background taps stop; its lock stops it too
            hits.Clear();
            s.Up.Show("up");
            s.TapBg(obj);
            s.TapUp(upobj);
            s.Up.IsCollLock = true;
            s.TapUp(upobj);
            // With the up-screen open, the background tap is dropped and only the first up tap
            // counts. After IsCollLock is set, the second up tap fires nothing.
            Assert.Equal(new[] { "up" }, hits);
        }

        [Fact]
        public void J09_RoomMoves()
        {
            BgObjGroup start = null, hall = null;
            var s = Ready((st, room) => { start = room; hall = st.Room("廊下_南", "廊下_南"); });
            // The back button is hidden in the starting room.
            Assert.False(s.Back.IsActive);

            s.Behavior.OnBg02Move();
            // A second move while the first is running is dropped, and the background stays locked
            // until the fade ends.
            s.Behavior.OnBg03Move(); // ignored while moving
            Assert.True(s.Bg.IsColl);
            Assert.True(UnityHost.RunUntil(() => !CameraFade.IsActive && !s.Bg.IsColl, 5f));
            Assert.True(hall.IsActive);
            Assert.False(start.IsActive);
            Assert.Equal("廊下_南", s.Topbar.BgTagLabel);
            Assert.Equal("廊下_南", s.Topbar.BgNameLabel);
            Assert.True(s.Back.IsActive);
            // Moving shows the hall, sets both top-bar labels to its tag, shows the back button
            // and plays the move sound.
            Assert.Contains("btn_move", AudioController.Played);

            // Back returns to the starting room through the same fade and hides the back button
            // again.
            s.Back.EventExecute(); // the back button
            Assert.True(UnityHost.RunUntil(() => !CameraFade.IsActive && !s.Bg.IsColl && start.IsActive, 5f));
            Assert.False(hall.IsActive);
            Assert.Equal("さくらの部屋", s.Topbar.BgTagLabel);
            Assert.False(s.Back.IsActive);

            // ActiveStage switches rooms by tag at once, with no fade to wait for.
            s.Bg.ActiveStage("廊下_南"); // by its tag alone
            Assert.True(hall.IsActive && !start.IsActive);
        }

        [Fact]
        public void J10_CloseUps()
        {
            var ups = new Dictionary<string, BgObjGroup>();
            var shown = new List<string>();
            var s = Ready((st, room) =>
            {
                // Four close-ups whose show and hide events record their tag, with "-" for a hide.
                foreach (var t in new[] { "A", "B", "C", "D" })
                {
                    ups[t] = st.Room("アップ", t);
                    StageScenes.Wire(ups[t], "showevent", () => shown.Add(t));
                    StageScenes.Wire(ups[t], "hideevent", () => shown.Add("-" + t));
                }
            });
            var m = s.Manager;
            AdManager.History.Clear();
            s.Behavior.OnBgUpShow("A");
            Assert.True(m.IsBgUp && ups["A"].IsActive && s.UpFrame.IsActive && s.Bottombar.BgUpClose.IsActive);
            // Opening the first close-up swaps the lower banner for the close-up banner.
            Assert.Equal(new[] { "banner hide 下段バナー", "banner show 下段バナーUP" }, AdManager.History);
            s.Behavior.OnBgUpShow("B");
            // NoEventShow opens C without its show event, so C is missing from `shown`. Only the
            // last close-up stays active.
            s.Behavior.OnBgUpNoEventShow("C");
            s.Behavior.OnBgUpShow("D");
            Assert.Equal(new[] { "A", "B", "D" }, shown);
            Assert.Equal(new[] { "D" }, ups.Where(u => u.Value.IsActive).Select(u => u.Key));

            // B leaves the history; the back button then goes D → C → A → closed
            s.Behavior.OnBgUpHide("B");
            // Back returns the current tag plus the count of active close-ups. Traced: D→C gives
            // "C1", C→A gives "A1", and closing A gives "0", with an empty tag and none active.
            string Back() { s.ToolBar.OnBgUpClose(); return m.StageTag + ups.Count(u => u.Value.IsActive); }
            Assert.Equal("C1", Back());
            Assert.Equal("A1", Back());
            Assert.Equal("0", Back());
            Assert.False(m.IsBgUp || s.UpFrame.IsActive || s.Bottombar.BgUpClose.IsActive);
            // Closing the last close-up swaps the banners back.
            Assert.Equal(new[] { "banner hide 下段バナーUP", "banner show 下段バナー" }, AdManager.History.Skip(AdManager.History.Count - 2));

            // AllBgUpClose drops the whole history
            s.Behavior.OnBgUpShow("A");
            s.Behavior.OnBgUpShow("B");
            // After AllBgUpClose only C is in the history, so one back step closes everything.
            m.AllBgUpClose();
            s.Behavior.OnBgUpShow("C");
            Assert.Equal("0", Back());

            // BgObjManager.BgUpHide runs the hide event and leaves no close-up current
            s.Bg.BgUpShow("A");
            shown.Clear();
            // BgUpHide fires only A's hide event and clears both the current close-up and the
            // shown tag.
            s.Bg.BgUpHide("A");
            Assert.Equal(new[] { "-A" }, shown);
            Assert.True(!ups["A"].IsActive && s.Bg.NowBgUp == null && s.Bg.GetBgShowTag == "");
        }

        [Fact]
        public void J11_UpScreen()
        {
            BgObjEvent box = null;
            var s = Ready((st, room) =>
            {
                st.CloseUp("箱");
                st.CloseUp("鍵");
                box = st.BgObj(room, "box", -2, 0);
                StageScenes.Wire(box, "upevent", () => box.OnItemUpShow("箱"));
            });
            // Collects the tag of each up-screen close in order.
            var closed = new List<string>();
            s.Up.OnUpCloseEvent += closed.Add;
            // Finds an up-screen child by its tag name.
            GameObject Obj(string tag) => s.Up.transform.Find(tag).gameObject;

            s.TapBg(box);
            Assert.Equal("箱", s.Up.GetUpObjTag);
            // Opening the up-screen switches to the up camera and its effect, locks background
            // taps and shows the up close button.
            Assert.True(s.Cameras.IsUpCamera && s.Cameras.GetBgCamera.IsUpEffect && s.Bg.IsColl && s.Bottombar.UpClose.IsActive);
            // NoEventShow opens 鍵 over 箱 and hides 箱 without closing it.
            s.Up.NoEventShow("鍵");
            Assert.True(Obj("鍵").activeSelf);
            Assert.False(Obj("箱").activeSelf);

            // The first close returns to 箱. The second closes the up-screen and undoes everything
            // the first show turned on.
            s.ToolBar.OnUpClose(); // the close button
            Assert.Equal("箱", s.Up.GetUpObjTag);
            Assert.True(Obj("箱").activeSelf);
            s.ToolBar.OnUpClose();
            Assert.False(s.Up.IsUp || s.Cameras.IsUpCamera || s.Cameras.GetBgCamera.IsUpEffect || s.Bg.IsColl || s.Bottombar.UpClose.IsActive);
            Assert.Equal(new[] { "鍵", "箱" }, closed);

            s.Up.IsCollLock = true;
            s.Up.IsColl = false;
            // While IsCollLock is set, IsColl reads true even after false is written. The false
            // shows once the lock is released.
            Assert.True(s.Up.IsColl);
            s.Up.IsCollLock = false;
            Assert.False(s.Up.IsColl);

            s.Up.Show("箱");
            s.Up.Show("鍵");
            // AllClose(true) closes both open close-ups and fires a close event for each, newest
            // first.
            s.Up.AllClose(true);
            Assert.False(s.Up.IsUp || Obj("箱").activeSelf);
            Assert.Equal(new[] { "鍵", "箱", "鍵", "箱" }, closed);

            // Under a stage's lock, the last close-up's closing leaves background taps blocked until the lock ends.
            s.Up.Show("箱");
            s.Manager.EventLock(true);
            s.Up.Close();
            // Under the stage's lock, closing the last close-up keeps background taps blocked
            // until EventLock(false).
            Assert.True(s.Bg.IsColl);
            s.Manager.EventLock(false);
            Assert.False(s.Bg.IsColl);

            // IDestroy removes every up-screen child, so a later Show("箱") finds nothing and the
            // up-screen stays closed.
            s.Manager.StartCoroutine(s.Up.IDestroy());
            UnityHost.Step(3);
            Assert.Equal(0, s.Up.transform.childCount);
            s.Up.Show("箱");
            Assert.False(s.Up.IsUp);
        }

        [Fact]
        public void J12_Items()
        {
            // A is a room close-up and B an up-screen close-up, so both kinds of item close-up are
            // covered.
            var s = Ready((st, room) => { st.Room("アップ", "A"); st.CloseUp("B"); });
            s.ItemSprites("item_a", "item_b", "item_ab");
            var items = s.Items;
            var box = s.ItemBoxes;
            // Lists the tags of the first three item boxes, with an empty entry for an empty box.
            string Tags() => string.Join(",", box.Take(3).Select(b => b.ItemUpobjTag));
            Assert.True(items.IsItemEmpty);

            items.ItemGet("item_a", "A");
            items.ItemGet("item_b", "B");
            Assert.Equal("A,B,", Tags());
            Assert.Equal("item_a", box[0].ItemName);
            // Each ItemGet plays the get sound once.
            Assert.Equal(2, AudioController.Played.Count(p => p == "get"));

            // Tapping one box cycles through select, open its close-up, ignored while open, then
            // deselect after the close-up is closed. The session bool for the tag follows the
            // selection.
            box[0].OnItem(); // select
            Assert.Equal("A", items.SelectedItem);
            Assert.True(Session.GetBool("A") && box[0].IsActiveFrame);
            box[0].OnItem(); // the item's close-up
            Assert.Equal("A", s.Manager.StageTag);
            box[0].OnItem(); // ignored while it is open
            s.ToolBar.OnBgUpClose();
            box[0].OnItem(); // deselect
            Assert.Equal("", items.SelectedItem);
            Assert.False(Session.GetBool("A") || box[0].IsActiveFrame);

            box[0].OnItem();
            // Selecting another box moves the frame to it. ItemUsedToFrame then clears both the
            // selection and the frame.
            box[1].OnItem(); // another takes the selection
            Assert.Equal("B", items.SelectedItem);
            Assert.False(box[0].IsActiveFrame);
            items.ItemUsedToFrame("B");
            Assert.Equal("", items.SelectedItem);
            Assert.False(box[1].IsActiveFrame);

            // synthesis: an item selected while another's close-up is open
            box[0].OnItem();
            s.Up.Show("B");
            // A selected item with another item's close-up open counts as synthesis; the same item
            // with its own close-up does not.
            Assert.True(s.Manager.IsItemSynthesis("A", "B") && s.Behavior.IsItemtoUp("A", "B"));
            Assert.False(s.Manager.IsItemSynthesis("B", "B"));
            items.Synthesis("A", "B");
            items.ItemGet("item_ab", "AB");
            // Synthesis removes both parts, and the new item fills the first box.
            Assert.Equal("AB,,", Tags());
            Assert.Equal(1, items.ItemCount);
            Assert.Equal("", items.SelectedItem);

            items.ItemGet("item_a", "A");
            // Using the first item moves the rest up one box.
            items.ItemUsed("AB"); // the rest move up
            Assert.Equal("A,,", Tags());
            Assert.False(items.IsItemEmpty);

            // the left get style: a new item comes in at the left
            UnityHost.SetField(items, "itemget_type", "LEFT");
            items.ItemGet("item_b", "B");
            Assert.Equal("B,A,", Tags());
        }

        [Fact]
        public void J34_PauseResumeQuit()
        {
            var s = Ready();
            var music = AudioController.GetCurrentMusic();
            AdManager.History.Clear();
            UnityHost.ApplicationPause(true);
            Assert.True(s.Manager.IsPause && music.IsPaused);
            UnityHost.ApplicationPause(false);
            Assert.False(s.Manager.IsPause || music.IsPaused);
            // Pausing pauses the manager and the music. Resuming undoes both and shows one
            // interstitial.
            Assert.Equal(new[] { "interstitial show" }, AdManager.History);

            // the hint open after the mail: no interstitial, the exclusion is spent
            s.Hint.Show();
            // With the exclusion set, resuming shows no interstitial, and the exclusion is
            // cleared.
            AdInterstitial.IsExclusion = true;
            AdManager.History.Clear();
            UnityHost.ApplicationPause(true);
            UnityHost.ApplicationPause(false);
            Assert.DoesNotContain("interstitial show", AdManager.History);
            Assert.False(AdInterstitial.IsExclusion);

            UnityHost.ApplicationQuit();
            Session.SetBool("st1_flag", true);
            Assert.NotNull(UnityHost.GetField<Action>(s.Sound, "OnHide"));
            SceneManager.LoadScene("Home");
            UnityHost.Step(2);
            // After quit, loading Home clears session flags and drops the sound object's OnHide
            // handler.
            Assert.False(Session.GetBool("st1_flag"));
            Assert.Null(UnityHost.GetField<Action>(s.Sound, "OnHide"));
        }

        [Fact]
        public void J38_FindingBgObjects()
        {
            BgObjGroup room = null;
            BgObjEvent lamp = null;
            UpObjEvent doll = null;
            var s = Ready((st, r) =>
            {
                room = r;
                lamp = st.BgObj(r, "lamp", -2, 0);
                StageScenes.Add<Animator>(lamp.gameObject);
                st.Room("アップ", "lampup");
                var up = st.CloseUp("人形");
                StageScenes.Add<AddEventDelegate>(up.gameObject);
                StageScenes.Set(up, "anima", StageScenes.Add<Animator>(up.gameObject));
                doll = up;
            });
            var bg = s.Bg;
            Assert.Same(lamp, bg.GetBgObjEvent("さくらの部屋", "lamp"));
            Assert.Same(lamp.GetComponent<SpriteRenderer>(), bg.GetBgObjEventComponent<SpriteRenderer>("さくらの部屋", "lamp"));
            Assert.Null(bg.GetBgObjEvent("さくらの部屋", "none"));
            // A missing object returns null and logs this warning.
            Assert.Contains("Warning: さくらの部屋にnoneはありません！！", UnityHost.Log);
            Assert.Same(room.gameObject, bg.GetBg("さくらの部屋", "さくらの部屋"));
            // The group is matched too: the room's tag under the close-up group returns null.
            Assert.Null(bg.GetBg("アップ", "さくらの部屋"));
            bg.SetBgColor("さくらの部屋", Color.red);
            Assert.Equal(Color.red, room.BackGroundSprite.color);

            s.StageText("lamp", "A lamp.");
            s.Text("共通", "common", "Common.");
            // Stage text and common text both go to the window by key, and each is sent on before
            // the next one.
            lamp.OnShowStageText("lamp");
            Assert.Equal("A lamp.", Label(s));
            Assert.True(s.RunSending(() => !s.TextWindow.IsActive));
            room.OnShowCommonText("common");
            Assert.Equal("Common.", Label(s));
            Assert.True(s.RunSending(() => !s.TextWindow.IsActive));

            lamp.OnBgUpShow("lampup");
            Assert.Equal("lampup", s.Manager.StageTag);
            s.Manager.AllBgUpClose();
            lamp.OnItemUpShow("人形");
            Assert.Equal("人形", s.Up.GetUpObjTag);
            // The doll close-up has no renderer, so IsRender reads false.
            Assert.False(doll.IsRender); // it has no renderer

            var anim = lamp.GetComponent<Animator>();
            lamp.AnimaPlay("on");
            Assert.Equal("on", anim.CurrentState);
            lamp.AnimaStop();
            Assert.True(anim.IsStopped);
            bool ended = false;
            // SetAnimationEvent registers the handler that the AddEventDelegate's StartEvent calls
            // when the clip ends.
            doll.SetAnimationEvent(() => ended = true);
            doll.AnimaPlay("open");
            Assert.Equal("open", doll.GetComponent<Animator>().CurrentState);
            UnityHost.Call(doll.GetComponent<AddEventDelegate>(), "StartEvent"); // the clip's end event
            Assert.True(ended);
        }

        [Fact]
        public void J75_BottomBarAndButtons()
        {
            // With ad removal bought, the bottom bar takes the banner's place at the height the
            // `ui` hook sets.
            IAPExtention.paid = true; // ad removal bought: the bottom bar takes the banner's place
            var s = Ready(ui: st => StageScenes.Set(st.ToolBar, "adremove_height", -80f));
            var bar = s.Bottombar;
            Assert.Equal(-80f, bar.AnchorHeight);
            // The bar's y is checked to three decimals.
            Assert.Equal(-83.3f, bar.transform.localPosition.y, 3);
            Assert.False(bar.UpClose.IsActive || bar.BgUpClose.IsActive || bar.LeftArrow.IsActive || bar.RightArrow.IsActive);
            bar.IsArrowActive(UIBottombar.ArrowType.Right, true);
            Assert.True(bar.RightArrow.IsActive);
            Assert.False(bar.LeftArrow.IsActive);

            // locked bars are hidden and their colliders off
            s.Manager.EventLock(ToolBarType.All, true);
            // Locking all bars hides them and turns off their colliders. Unlocking restores them,
            // including the item boxes.
            Assert.False(bar.IsActive || s.Topbar.IsActive || s.Topbar.Home.IsColl2D || bar.LeftArrow.CachedTransform.GetComponent<Collider2D>().enabled);
            s.Manager.EventLock(ToolBarType.All, false);
            Assert.True(bar.IsActive && s.Topbar.IsActive && s.Topbar.Home.IsColl2D && s.ItemBoxes[0].IsColl2D);

            // buttons wired by UIManager.SetEvent and the manager
            s.Topbar.OnHome();
            Assert.True(s.Menu.IsActive);
            s.Menu.MenuClose();
            s.Topbar.OnHint();
            Assert.True(s.Hint.IsActive);
            s.Hint.Close();
            string got = null;
            bar.LeftArrow.SetEvent(t => got = t);
            // SetEvent(null) keeps the handler set before it. The left arrow then passes the
            // current room tag.
            bar.LeftArrow.SetEvent(null); // keeps the last
            s.ToolBar.OnLeftArrow();
            Assert.Equal("さくらの部屋", got);

            int n = 0;
            s.Back.OnEvent += () => n++;
            s.Back.IsGrayScale = true;
            // Greyscale turns the back button's collider off and tints it gray, but EventExecute
            // still runs its handler once.
            Assert.False(s.Back.IsColl2D);
            Assert.Equal(Color.gray, s.Back.color);
            s.Back.EventExecute();
            Assert.Equal(1, n);

            s.Topbar.OnSelect();
            // The select button loads the Select scene; the test waits up to 5 s for it.
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == "Select", 5f));
        }
    }
}
