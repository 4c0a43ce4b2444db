// J16: Stage04 played from boot to its clear; the kokeshi set in a wrong order once.
using System;
using System.Collections.Generic;
using EscapeSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>What the stage plays (Stage04–07) share: the player's item taps, waits and the clear reached.</summary>
    public abstract class StagePlay : EngineTest
    {
        protected StageScenes s;

        protected bool Until(Func<bool> done, float max = 10f) => s.RunSending(done, max);

        // A tap on the item box holding the item: it is selected.
        protected void Select(string uptag) => s.ItemBoxes.Find(b => b.ItemUpobjTag == uptag).OnItem();

        protected bool Has(string uptag) => s.Items.IsItem(uptag);

        // Waits till the stage is free again (texts read, nothing locked), then taps the close button while a close-up is open.
        protected void CloseUps()
        {
            Assert.True(Until(() => !s.TextWindow.IsActive && !s.Bg.IsColl));
            while (s.Manager.IsBgUp) s.Bottombar.BgUpClose.EventExecute();
        }

        // The line the window shows once it waits for a tap (it is then sent on).
        protected string Said()
        {
            Assert.True(UnityHost.RunUntil(() => s.TextWindow.IsWait, 10f));
            var line = UnityHost.GetField<UI.UITextWindowLabel>(s.TextWindow, "windowlabel").Label;
            s.TextWindow.OnSend();
            return line;
        }

        // The clear: PlayerPrefs set as the panel fades in, its button tapped, the clear screen shown.
        protected void AssertCleared(int stage)
        {
            var button = UnityHost.GetField<TweenAlpha>(s.Clear, "clearbutton").GetComponent<Collider2D>();
            Assert.True(Until(() => button.enabled, 20f));
            Assert.Equal(1, PlayerPrefs.GetInt("stage" + stage + "_clear"));
            Assert.Equal(1, PlayerPrefs.GetInt("stage" + (stage + 1) + "_release"));
            s.Clear.OnClearButton();
            Assert.True(Until(() => s.Clear.IsClearScreen, 10f));
        }

        protected static T Fields<T>(Component c, string name) => UnityHost.GetField<T>(c, name);
    }

    public class Stage04Tests : StagePlay
    {
        [Fact]
        public void J16_Stage04()
        {
            Stage04 m = null;
            Stage04.Bg bg = null;
            Stage04.Item item = null;
            PointLock input = null;
            var ghost = Sprite.Create("透明");
            s = StageScenes.Register("Stage04", typeof(Stage04), st =>
            {
                m = (Stage04)st.Manager;
                var hall = st.Room("廊下_北", "廊下_北", true);
                foreach (var up in new[] { "風呂敷1", "風呂敷とこけし", "木の鍵", "ドアテンキー" }) st.Room("アップ", up);
                var shoes = st.Room("アップ", "下駄箱");
                bg = Fields<Stage04.Bg>(m, "bg");
                item = Fields<Stage04.Item>(m, "item");
                item.cloth = st.BgObj(hall, "風呂敷");
                item.woodkey = st.BgObj(shoes, "木の鍵");
                item.woodkey.GetColl2D.enabled = false;
                for (int i = 0; i < 4; i++) bg.kokeshiobjs.Add(st.BgObj(shoes, "こけし" + i));
                bg.kokeshiobjs.ForEach(k => k.GetSpriteRenderer.sprite = ghost);
                bg.kokeshis = new List<Sprite> { ghost, Sprite.Create("こけし1"), Sprite.Create("こけし2"), Sprite.Create("こけし3"), Sprite.Create("こけし4") };
                bg.shoeboxunder = StageScenes.Make<Animator>("ShoeBoxUnder", shoes.transform);
                bg.shoedoor = StageScenes.Go("ShoeDoor", shoes.transform).transform;
                bg.doorclose = StageScenes.Go("DoorClose", hall.transform);
                bg.dooropen = StageScenes.Go("DoorOpen", hall.transform);
                bg.dooropen.SetActive(false);
                bg.doorkey = st.BgObj(hall, "鍵穴");
                bg.inputbtn = st.BgObj(hall, "テンキー");
                bg.doorkey.IsActive = bg.inputbtn.IsActive = false;
                m.door = StageScenes.Make<Animator>("Door", hall.transform);
                m.answerkokeshi = new List<int> { 2, 4, 1, 3 };

                // the lever lock: three levers of three stops, answer "201"
                var keypad = StageScenes.Go("Levers", st.Up.transform);
                input = StageScenes.Make<PointLock>("PointLock", keypad.transform, "interval", 0.1f);
                for (int i = 0; i < 3; i++)
                {
                    var lever = StageScenes.Make<PointLever>("Lever" + i, keypad.transform);
                    StageScenes.Set(lever, "cache", lever.transform);
                    Fields<PointLock.PointLeverList>(input, "levers").Add(lever);
                    var stops = new PointLock.TransformChild { t_list = new StageExtension.TransformList() };
                    for (int j = 0; j < 3; j++) stops.t_list.Add(StageScenes.Go("Stop" + j, keypad.transform, j, i).transform);
                    Fields<PointLock.TransformLists>(input, "targets").Add(stops);
                }
                m.input = input;
                m.answertall = "201";
            });
            s.ItemSprites("item_4_cloth_1", "item_4_cloth_2", "item_4_kokeshi_a_1", "item_4_kokeshi_a_2", "item_4_kokeshi_a_3", "item_4_kokeshi_a_4", "item_4_key");
            s.Text("共通", "開かない(佐吉)", "開かない");
            Assert.True(s.Boot());
            Assert.Equal("廊下_北", s.Bg.GetBgTag);

            // the wrapping cloth, opened from its close-up: four kokeshi
            m.OnItemCloth();
            Assert.True(Until(() => !s.TextWindow.IsActive));
            m.OnUpItemCloth();
            CloseUps();
            Assert.True(Has("風呂敷2") && Has("こけし1") && Has("こけし4") && !Has("風呂敷1"));

            // set in the wrong order: they come back and the box stays shut
            s.Behavior.OnBgUpShow("下駄箱");
            for (int i = 0; i < 4; i++) { Select("こけし" + (i + 1)); m.OnUpShoeBoxUnder(i); }
            Assert.Equal("開かない", Said());
            Assert.True(Has("こけし1") && Has("こけし3") && bg.kokeshiobjs.TrueForAll(k => k.sprite == ghost));
            Assert.Null(bg.shoeboxunder.CurrentState);

            // in the right order (2, 4, 1, 3): the box under the shoe shelf opens on the wooden key
            for (int i = 0; i < 4; i++) { Select("こけし" + m.answerkokeshi[i]); m.OnUpShoeBoxUnder(i); }
            Assert.True(Until(() => bg.shoeboxunder.CurrentState == "open"));
            m.KokeshiAnimaEnd();
            Assert.True(item.woodkey.IsColl);
            m.OnItemWoodKey();
            CloseUps();

            // the key in the door's plate, then the lever lock
            Select("木の鍵");
            m.OnUpDoorInput();
            Assert.True(bg.doorkey.IsActive && !Has("木の鍵"));
            CloseUps();
            m.OnUpDoorInput();
            Assert.Equal("ドアテンキー", s.Manager.StageTag);
            input.OnLever(0);
            UnityHost.Run(0.2f);
            Assert.False(input.IsAnswer);                          // "100": a wrong code leaves it shut
            input.OnLever(0);
            input.OnLever(2);
            Assert.True(input.IsAnswer);
            Assert.True(Until(() => m.door.CurrentState == "open"));
            Assert.True(bg.dooropen.activeSelf && !bg.doorclose.activeSelf);
            m.DoorAnimaFinish();
            AssertCleared(4);
        }
    }
}
