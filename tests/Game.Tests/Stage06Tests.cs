// J18: Stage06 played from boot to its clear; the box's code entered wrong once.
using System.Collections.Generic;
using EscapeSystem;
using TweenExtension;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Plays Stage06 from boot to its clear in one fact. The garden and its movable pieces are
    /// built in the Register callback. The rock, rope, box lock, scoop, muddy key and door are then
    /// driven through the stage's handlers in order.
    /// </summary>
    public class Stage06Tests : StagePlay
    {
        [Fact]
        public void J18_Stage06()
        {
            Stage06 m = null;
            Stage06.Bg bg = null;
            Stage06.Item item = null;
            s = StageScenes.Register("Stage06", typeof(Stage06), st =>
            {
                m = (Stage06)st.Manager;
                var garden = st.Room("庭", "庭", true);
                foreach (var up in new[] { "ひも", "廊下_北_窓_ひも", "箱テンキー", "スコップ", "鍵汚れ", "鍵" }) st.Room("アップ", up);
                bg = Fields<Stage06.Bg>(m, "bg");
                item = Fields<Stage06.Item>(m, "item");

                // the rock, moved by its tweens, hides the rope
                TweenObject Moved(string name)
                {
                    // Each movable piece is put on the background layer. It gets a collider for
                    // taps and a disabled 0.3 s TweenPosition to (2, 0, 0), and the TweenObject
                    // added last is returned.
                    var go = StageScenes.Go(name, garden.transform, 0, 0, 0, StageScenes.BgLayer);
                    StageScenes.Add<BoxCollider2D>(go);
                    StageScenes.Add<TweenPosition>(go, "to", new Vector3(2, 0, 0), "duration", 0.3f).enabled = false;
                    return StageScenes.Add<TweenObject>(go);
                }
                bg.rock = Moved("岩");
                bg.rockbg = Moved("岩の跡");
                // Only the rock's tween, not its mark's, reports its end to the stage's
                // RockTweenFinish.
                bg.rock.GetComponent<TweenPosition>().SetOnFinished(m.RockTweenFinish);
                item.rope = st.BgObj(garden, "紐");
                item.key = st.BgObj(garden, "鍵");
                item.scoop = st.BgObj(garden, "スコップ");
                // Each name is set by reflection onto the Bg field of the same name, as a BgObj in
                // the garden.
                foreach (var name in new[] { "windowrope", "boxopen", "hole", "keyuse", "rockmask", "windowropeback", "keyusedoor", "doorobj" })
                    StageScenes.Set(bg, name, st.BgObj(garden, name));
                // The rope, key, scoop and hole start without taps; the handlers below turn them
                // on.
                foreach (var o in new[] { item.rope, item.key, item.scoop, bg.hole })
                    o.IsColl = false;
                // These start hidden. The test later checks which of them the handlers make
                // render.
                foreach (var o in new[] { item.key, item.scoop, bg.hole, bg.boxopen, bg.windowrope, bg.windowropeback, bg.keyuse, bg.keyusedoor })
                    o.IsRender = false;
                bg.shoedoor = StageScenes.Go("ShoeDoor", garden.transform).transform;
                bg.shoeopen = StageScenes.Make<Animator>("ShoeBox", garden.transform);
                m.door = StageScenes.Make<Animator>("Door", garden.transform);

                // the box's sequence lock (2, 0, 3, 1)
                m.input = StageScenes.KeyLock("BoxLock", st.Up.transform, 4);
                // The box's answer uses key indexes 0 to 3. A tap on 0, 1, 2, 3 in that order is
                // wrong.
                m.answer = new List<int> { 2, 0, 3, 1 };
            });
            s.ItemSprites("item_6_string", "item_7_tool_1", "item_6_scoop", "item_6_key_1", "item_6_key_2");
            s.Text("共通", "開かない(佐吉)", "開かない");
            Assert.True(s.Boot());

            // the rock moved: the rope under it, taken with a wooden rod
            m.OnUpRock();
            // The rope only becomes collidable after the rock's tween, so the test waits for it
            // and for the background lock to lift.
            Assert.True(Until(() => item.rope.IsColl && !s.Bg.IsColl));
            Assert.False(bg.rock.IsColl);
            m.OnItemRope();
            CloseUps();
            // Taking the rope gives both the string and the rod, and it opens the hole's collider
            // and shows the key.
            Assert.True(Has("ひも") && Has("棒") && bg.hole.IsColl && item.key.IsRender);
            Select("ひも");
            m.OnUpWindowRope();
            Assert.True(bg.windowrope.IsRender && !Has("ひも"));
            CloseUps();

            // the box: a wrong sequence greys the keys and leaves it shut; the close-up closed resets the entry
            m.OnUpBox();
            Assert.Equal("箱テンキー", s.Manager.StageTag);
            foreach (var k in new[] { 0, 1, 2, 3 }) m.input.OnButtonTap(k);
            Assert.True(m.input.IsError);
            Assert.Equal("開かない", Said());
            // After the wrong entry the scoop is still not collidable, so the box stayed shut.
            Assert.False(item.scoop.IsColl);
            Assert.True(Until(() => !m.input.IsError));
            // A stray tap on key 2 followed by BoxInputClose: the four correct taps after it still
            // succeed, so closing the keypad resets the entry.
            m.input.OnButtonTap(2);
            m.BoxInputClose();
            foreach (var k in m.answer) m.input.OnButtonTap(k);
            Assert.True(m.input.IsAnswer);
            Assert.True(Until(() => item.scoop.IsColl && !s.Bg.IsColl));
            Assert.True(bg.boxopen.IsRender);
            m.OnItemScoop();
            CloseUps();

            // dug under the rock: the muddy key, washed at the bamboo fountain, opens the door
            m.OnUpRockUnder();
            // Digging without the scoop selected leaves the key without taps.
            Assert.False(item.key.IsColl);
            CloseUps();
            Select("スコップ");
            m.OnUpRockUnder();
            // With the scoop selected, digging makes the key collidable, shows the hole and hides
            // the rock's mask.
            Assert.True(item.key.IsColl && bg.hole.IsRender && !bg.rockmask.IsActive);
            CloseUps();
            m.OnItemKey();
            CloseUps();
            // The muddy key is washed at the fountain, which gives the clean key used on the door.
            Select("鍵汚れ");
            m.OnUpShishiodoshi();
            CloseUps();
            Select("鍵");
            m.OnUpClearKey();
            // Using the key shows it in the door, removes it from the items and starts the door's
            // open state.
            Assert.True(bg.keyusedoor.IsRender && !Has("鍵"));
            Assert.True(Until(() => m.door.CurrentState == "open"));
            Assert.False(bg.doorobj.IsRender);
            m.DoorAnimaFinish();
            // Checks stage6_clear and stage7_release, then the clear screen.
            AssertCleared(6);
        }
    }
}
