// J17: Stage05 played from boot to its clear; the door's code entered wrong once.
using System.Collections.Generic;
using EscapeSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Plays Stage05 from boot to its clear in one fact. The Register callback builds the hall, its
    /// close-ups and both locks. The test then calls the stage's handlers in the player's order,
    /// and each step asserts the state the next step relies on.
    /// </summary>
    public class Stage05Tests : StagePlay
    {
        [Fact]
        public void J17_Stage05()
        {
            // These locals are filled inside the Register callback; the test reads them only after
            // s.Boot().
            Stage05 m = null;
            Stage05.Bg bg = null;
            Stage05.Item item = null;
            Stage05.LockObj locks = null;
            s = StageScenes.Register("Stage05", typeof(Stage05), st =>
            {
                m = (Stage05)st.Manager;
                var hall = st.Room("広間", "広間", true);
                foreach (var up in new[] { "灰かき", "灰", "タンスロック", "ドアロック" }) st.Room("アップ", up);
                bg = Fields<Stage05.Bg>(m, "bg");
                item = Fields<Stage05.Item>(m, "item");
                locks = Fields<Stage05.LockObj>(m, "lockobj");
                // Four cushion renderers. After four OnCushion taps the test expects the last one,
                // index 3, to be disabled.
                for (int i = 0; i < 4; i++) bg.cushions.Add(StageScenes.Make<SpriteRenderer>("Cushion" + i, hall.transform));
                bg.cushion_colls.Add(st.BgObj(hall, "クッション上"));
                bg.cushion_colls.Add(st.BgObj(hall, "クッション下"));
                // The lower cushion's collider starts off, and the test checks it is still not
                // collidable once all four cushions are moved.
                bg.cushion_colls[1].GetColl2D.enabled = false;
                item.ashstick = st.BgObj(hall, "灰かき");
                // The ash rake starts hidden; moving the four cushions is what makes it active.
                item.ashstick.IsActive = false;
                item.ash = st.BgObj(hall, "火鉢");
                bg.armoire = StageScenes.Make<Animator>("Armoire", hall.transform);
                bg.armoire_cover = st.BgObj(hall, "タンスの布");
                bg.door = StageScenes.Make<Animator>("Door", hall.transform);
                bg.wall_ash = StageScenes.Make<SpriteRenderer>("WallAsh", hall.transform);
                bg.wall_ash.enabled = false;
                // It fades the wall-ash group to alpha 1 in 0.5 s steps, and its OnFinish calls
                // the stage's AshTweenFinish. It starts disabled, so wall_ash only shows after the
                // ash is used on the armoire wall.
                bg.ash = StageScenes.Make<SpriteGroupTweenAlpha>("Ash", hall.transform, "_to", 1f, "interval", 0.5f,
                    "tween_groups", new List<SpriteRenderer> { bg.wall_ash });
                bg.ash.enabled = false;
                bg.ash.OnFinish.AddPersistentListener(m.AshTweenFinish);

                // the armoire's two-digit lock ("52") and the door's sequence lock (3, 1, 2)
                locks.armoire_lock = st.BgObj(hall, "タンスロック");
                // A two-digit numeric TextLock. The test reaches "52" with five taps on digit 0
                // and two on digit 1.
                locks.armoire = StageScenes.TextLock("ArmoireLock", st.Up.transform, 2, "inputtype", Text3DLock.InputType.NUMBER);
                locks.armoire_answer = "52";
                // A four-key sequence lock with the answer 3, 1, 2. The test first enters 1, 2, 3
                // to hit its error path.
                locks.door = StageScenes.KeyLock("DoorLock", st.Up.transform, 4);
                locks.door_answer = new List<int> { 3, 1, 2 };
            });
            s.ItemSprites("item_1_scissors", "item_5_ash_brush", "item_5_ash");
            s.Text("共通", "開かない(さくら)", "開かない");
            s.Text("共通", "ベタベタのパネル", "ベタベタ");
            Assert.True(s.Boot());
            // Stage05 starts with the scissors already held, from the item sprites given above.
            Assert.True(Has("ハサミ"));

            // the armoire is locked; four cushions moved show the ash rake
            m.OnArmoire();
            // Before the cushions are moved, the armoire only gives the locked message, which
            // Said() reads and sends on.
            Assert.Equal("開かない", Said());
            for (int i = 0; i < 4; i++) m.OnCushion();
            Assert.True(item.ashstick.IsActive && !bg.cushions[3].enabled && !bg.cushion_colls[1].IsColl);
            m.OnGetAshStick();
            CloseUps();

            // the rake in the brazier gives ash; the ash on the armoire's sticky wall shows the code
            m.ArmoireWallText();
            Assert.Equal("ベタベタ", Said());
            Select("灰かき");
            m.OnBrazier();
            CloseUps();
            Select("灰");
            m.OnArmoireWall();
            // The ash tween runs over time, so the test waits for wall_ash to show and the
            // background lock to lift before checking that the ash was used up.
            Assert.True(Until(() => bg.wall_ash.enabled && !s.Bg.IsColl));
            Assert.False(Has("灰"));
            CloseUps();

            // the armoire's lock: 5 and 2
            s.Behavior.OnBgUpShow("タンスロック");
            for (int i = 0; i < 5; i++) locks.armoire.OnTextMesh(0);
            locks.armoire.OnTextMesh(1);
            locks.armoire.OnTextMesh(1);
            // A correct entry also turns off the armoire lock's collider in the hall.
            Assert.True(locks.armoire.IsAnswer && !locks.armoire_lock.IsColl);
            Assert.True(Until(() => bg.armoire.CurrentState == "open"));
            // The test calls the armoire animation's finish handler itself before closing the
            // close-ups.
            m.ArmoireAnimaFinish();
            CloseUps();

            // the door: a wrong sequence greys the keys, then the right one opens it
            s.Behavior.OnBgUpShow("ドアロック");
            foreach (var k in new[] { 1, 2, 3 }) locks.door.OnButtonTap(k);
            // A wrong sequence puts the lock into its error state, shows the locked text and
            // leaves the door animator with no state.
            Assert.True(locks.door.IsError);
            Assert.Equal("開かない", Said());
            Assert.Null(bg.door.CurrentState);
            // The test waits for the error state to clear before it enters the correct sequence.
            Assert.True(Until(() => !locks.door.IsError));
            foreach (var k in locks.door_answer) locks.door.OnButtonTap(k);
            Assert.True(locks.door.IsAnswer);
            Assert.True(Until(() => bg.door.CurrentState == "open"));
            m.DoorAnimaFinish();
            // Checks stage5_clear and stage6_release, then the clear screen.
            AssertCleared(5);
        }
    }
}
