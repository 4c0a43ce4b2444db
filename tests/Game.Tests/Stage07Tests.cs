// J19: Stage07 played from boot to the ending; the door's code entered wrong once.
using System.Collections.Generic;
using EscapeSystem;
using TweenExtension;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Plays Stage07, the last stage, from boot to the ending scene. It builds the earthen-floor
    /// room, its fading and opening pieces and two locks. Unlike the other stages, the door's
    /// correct code sets the clear flags directly and loads the ED scene, with no clear panel.
    /// </summary>
    public class Stage07Tests : StagePlay
    {
        [Fact]
        public void J19_Stage07()
        {
            Stage07 m = null;
            Stage07.Bg bg = null;
            Stage07.Item item = null;
            Stage07.LockObj locks = null;
            BgObjEvent sand = null;
            TweenObject vase = null;
            s = StageScenes.Register("Stage07", typeof(Stage07), st =>
            {
                m = (Stage07)st.Manager;
                var room = st.Room("土間", "土間", true);
                foreach (var up in new[] { "箱", "木製の道具", "棒", "砂熊手", "棚のカギ", "棚ロック", "包丁", "メモ", "呉服屋の箱", "ドアロック" })
                    st.Room("アップ", up);
                bg = Fields<Stage07.Bg>(m, "bg");
                item = Fields<Stage07.Item>(m, "item");
                locks = Fields<Stage07.LockObj>(m, "lockobj");
                // The five pickable objects are set onto Item's fields by reflection. The key and
                // memo start without taps until the sand or the vase uncovers them.
                foreach (var name in new[] { "box", "knife", "key", "memo", "gohukubox" }) StageScenes.Set(item, name, st.BgObj(room, name));
                item.key.IsColl = item.memo.IsColl = false;
                FrontAndBack Opens(string name)
                {
                    // Opens builds a FrontAndBack with an inactive "inside" object as its back.
                    // The test treats the back going active as the shelf or box being open.
                    var back = StageScenes.Go(name + "の中", room.transform);
                    back.SetActive(false);
                    return StageScenes.Make<FrontAndBack>(name, room.transform, "front", StageScenes.Go(name, room.transform), "back", back);
                }
                bg.shelf = Opens("棚");
                bg.box = Opens("箱");
                SpriteGroupTweenAlpha Fades(string name, UnityEngine.Events.UnityAction done)
                {
                    // Fades makes a disabled SpriteGroupTweenAlpha with a 0.5 s interval, and its
                    // OnFinish calls the handler it is given.
                    var fade = StageScenes.Make<SpriteGroupTweenAlpha>(name, room.transform, "interval", 0.5f);
                    fade.enabled = false;
                    fade.OnFinish.AddPersistentListener(done);
                    return fade;
                }
                bg.sand = Fades("砂", m.SandTweenFinish);
                bg.door = Fades("扉", m.DoorTweenFinish);
                sand = st.BgObj(room, "枯山水");
                bg.lockcover = st.BgObj(room, "棚ロックの蓋");
                for (int i = 0; i < 2; i++)
                {
                    // Two sushi sprites, each in the room and in the close-up. The second of each
                    // starts hidden, and cutting swaps the room pair.
                    bg.bg_sushis.Add(StageScenes.Make<SpriteRenderer>("巻き寿司" + i, room.transform));
                    bg.up_sushis.Add(StageScenes.Make<SpriteRenderer>("巻き寿司アップ" + i, room.transform));
                }
                bg.bg_sushis[1].enabled = bg.up_sushis[1].enabled = false;
                // The vase is built like Stage06's movable pieces: background layer, collider,
                // disabled 0.3 s tween to (2, 0, 0). Its finish calls VaseTweenFinish.
                var go = StageScenes.Go("ツボ", room.transform, 0, 0, 0, StageScenes.BgLayer);
                StageScenes.Add<BoxCollider2D>(go);
                StageScenes.Add<TweenPosition>(go, "to", new Vector3(2, 0, 0), "duration", 0.3f).enabled = false;
                go.GetComponent<TweenPosition>().SetOnFinished(m.VaseTweenFinish);
                vase = StageScenes.Add<TweenObject>(go);

                // the shelf's letter lock ("はな") and the door's sequence lock (1, 1, 0)
                locks.shelf = StageScenes.TextLock("ShelfLock", st.Up.transform, 2);
                // The shelf lock's two cells cycle through these three labels. The test reaches
                // "はな" with one tap on cell 0 and two on cell 1.
                foreach (var l in new[] { "い", "は", "な" }) Fields<StageExtension.StringList>(locks.shelf, "labels").Add(l);
                locks.shelf_answer = "はな";
                locks.door = StageScenes.KeyLock("DoorLock", st.Up.transform, 2);
                // A two-key sequence lock. Its answer repeats key 1, and the wrong try 0, 1, 1
                // uses the same keys in another order.
                locks.door_answer = new List<int> { 1, 1, 0 };
            });
            s.ItemSprites("item_1_scissors", "item_7_tool_1", "item_7_box_1", "item_7_tool_2", "item_7_tool_3", "item_7_key",
                "item_7_knife", "item_7_notes", "item_7_box_0");
            // Two message ids map to the same text, so Said() returns "開かない" whichever one the
            // stage uses.
            s.Text("共通", "開かない(さくら)", "開かない");
            s.Text("共通", "開かない(佐吉)", "開かない");
            s.Text("共通", "糸で縛られている", "糸");
            s.Text("共通", "まな板", "まな板");
            Assert.True(s.Boot());
            // Stage07 starts with the scissors and the rod already held.
            Assert.True(Has("ハサミ") && Has("棒"));

            // the tied box: opened with the scissors, a wooden tool inside
            m.OnGetBox();
            Assert.True(Until(() => !s.TextWindow.IsActive));
            m.OnBox();
            // Without the scissors selected, the box only gives the tied-with-string text.
            Assert.Equal("糸", Said());
            Select("ハサミ");
            m.OnBox();
            // The box counts as opened once its FrontAndBack back object is active.
            Assert.True(Until(() => Fields<GameObject>(bg.box, "back").activeSelf));
            m.OnGetWoodTool();
            CloseUps();

            // the tool joined with the rod (the rod's close-up open, the tool selected) makes the sand rake
            Select("棒");
            Select("棒");
            Assert.Equal("棒", s.Manager.StageTag);
            // Selecting the tool while the rod's close-up is open is the synthesis case that
            // OnWoodToolAndWoodParts handles.
            Select("木製の道具");
            m.OnWoodToolAndWoodParts();
            CloseUps();
            // Both parts are used up and only the sand rake remains.
            Assert.True(Has("砂熊手") && !Has("棒") && !Has("木製の道具"));

            // the raked sand shows the shelf's key
            Select("砂熊手");
            m.OnSand(sand);
            // The sand fade runs over time. The key becomes collidable once it ends and the
            // background lock lifts.
            Assert.True(Until(() => item.key.IsColl && !s.Bg.IsColl));
            CloseUps();
            m.OnGetKey();
            CloseUps();
            Select("棚のカギ");
            m.OnShelf();
            Assert.True(Until(() => Fields<GameObject>(bg.shelf, "back").activeSelf && !s.Bg.IsColl));
            CloseUps();

            // the shelf's lock: は, な; the knife behind its cover cuts the sushi
            s.Behavior.OnBgUpShow("棚ロック");
            locks.shelf.OnTextMesh(0);
            locks.shelf.OnTextMesh(1);
            locks.shelf.OnTextMesh(1);
            Assert.True(locks.shelf.IsAnswer);
            // A correct shelf entry hides the lock's cover, so the knife behind it can be taken.
            Assert.True(Until(() => !bg.lockcover.IsActive && !s.Bg.IsColl));
            m.OnGetKnife();
            CloseUps();
            m.CuttingBoardText();
            Assert.Equal("まな板", Said());
            Select("包丁");
            m.OnUseKnife();
            // Cutting hides the whole sushi in the room and shows the cut one in both the room and
            // the close-up.
            Assert.True(Until(() => bg.bg_sushis[1].enabled && !bg.bg_sushis[0].enabled && bg.up_sushis[1].enabled));
            CloseUps();

            // the vase moved: a memo; and the draper's box
            m.OnVase(vase);
            // Moving the vase uncovers the memo only after its tween.
            Assert.True(Until(() => item.memo.IsColl && !s.Bg.IsColl));
            m.OngetMemo();
            CloseUps();
            m.OnGetGohukuBox();
            CloseUps();
            Assert.True(Has("メモ") && Has("呉服屋の箱"));

            // the door: a wrong sequence, then the right one; the door fades and the ending loads
            s.Behavior.OnBgUpShow("ドアロック");
            foreach (var k in new[] { 0, 1, 1 }) locks.door.OnButtonTap(k);
            Assert.Equal("開かない", Said());
            // The wrong sequence shows the locked text and leaves stage7_clear at 0.
            Assert.Equal(0, PlayerPrefs.GetInt("stage7_clear"));
            Assert.True(Until(() => !locks.door.IsError));
            foreach (var k in locks.door_answer) locks.door.OnButtonTap(k);
            // The correct sequence sets stage7_clear and stage8_release at once. The ending scene
            // then loads, and the test waits up to 20 s for it.
            Assert.Equal(1, PlayerPrefs.GetInt("stage7_clear"));
            Assert.Equal(1, PlayerPrefs.GetInt("stage8_release"));
            Assert.True(Until(() => SceneManager.GetActiveScene().name == "ED", 20f));
        }
    }
}
