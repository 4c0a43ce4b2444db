/*
 * Checks the escape door's animation-driven flow through to the stage clear, then tag-based room
 * event dispatch, then three small event-list components. The door test registers a stage scene
 * through StageScenes and raises the door's clip events with SendMessage in the order the clips
 * would. This lets the collider and panel state be checked between steps. The room test binds
 * handlers to tags through CommonMethod and then calls each room's wired handler, comparing both
 * the calls made and the log lines produced.
 */
using System.Collections.Generic;
using System.Linq;
using EscapeSystem;
using EscapeSystem.ObjReference;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests
{
    public class EventTests : EngineTest
    {

        [Theory]
        [InlineData("on")]
        [InlineData("off")]
        public void J35_EscapeDoor(string clearanima)
        {
            // The clearanima setting is written to the shared asset data before the scene is
            // built, so each case of the theory takes one branch of the clear flow.
            Act.ActDataUtility.GetAssetData.GetDatas.First(d => d.Key == "clearanima").SetValue(clearanima);
            EscapeDoor door = null;
            GameObject clearcoll = null;
            var s = StageScenes.Register("Stage01", typeof(BaseGameManager), st =>
            {
                st.Room("さくらの部屋", "さくらの部屋", true);
                st.Room("ステージクリア", "ステージクリア");
                var go = StageScenes.Go("EscapeDoor", st.Manager.transform);
                clearcoll = StageScenes.Go("ClearColl", go.transform);
                clearcoll.SetActive(false);
                // Add wires anima, coll2d and clearcoll2d by name from the name/value pairs; the
                // clear collider starts inactive.
                door = StageScenes.Add<EscapeDoor>(go, "anima", go.AddComponent<Animator>(), "coll2d", go.AddComponent<BoxCollider2D>(), "clearcoll2d", clearcoll);
            });
            Assert.True(s.Boot());
            var anima = door.GetComponent<Animator>();

            // The half-open door shakes on a tap; its collider is back when the shake's clip ends.
            bool halfopen = false;
            door.SetHalfOpen(() => halfopen = true);
            Assert.Equal("半開き", anima.CurrentState);
            // Before HalfOpenFinish, HalfOpenWait leaves the state alone and the callback has not
            // run. After it, the callback has run and HalfOpenWait moves to the waiting state.
            door.HalfOpenWait();
            Assert.Equal("半開き", anima.CurrentState);
            Assert.False(halfopen);
            UnityHost.SendMessage(door.gameObject, "HalfOpenFinish");
            Assert.True(halfopen);
            door.HalfOpenWait();
            Assert.Equal("半開き(待機)", anima.CurrentState);
            // A tap shakes the door and switches its collider off until the TapAnimaFinish event
            // arrives.
            door.OnTap();
            Assert.Equal("ドア揺れる(左右)", anima.CurrentState);
            Assert.False(door.IsColl2D);
            UnityHost.SendMessage(door.gameObject, "TapAnimaFinish");
            Assert.True(door.IsColl2D);

            // Opened: the clip's events hand over to the clear collider, then to the clear panel.
            door.Open();
            Assert.Equal("ドア開く(左)", anima.CurrentState);
            Assert.False(door.IsColl2D);
            UnityHost.SendMessage(door.gameObject, "AnimationEnd");
            // AnimationEnd and two frames bring up the clear collider while the background stays
            // unlocked. ClearTransition then hides that collider and locks the background.
            UnityHost.Step(2);
            Assert.True(clearcoll.activeSelf);
            Assert.False(s.Bg.IsCollLock);
            UnityHost.SendMessage(door.gameObject, "ClearTransition");
            Assert.False(clearcoll.activeSelf);
            Assert.True(s.Bg.IsCollLock);
            if (clearanima == "on")
            {
                // With the clear animation: the fade, the clear button, and after its tap the panel.
                Assert.True(s.Clear.IsFadeScreen);
                // The clear button is the first BoxCollider2D under the clear panel, and it must
                // become enabled within three seconds of the fade.
                var button = s.Clear.GetComponentInChildren<BoxCollider2D>();
                Assert.True(UnityHost.RunUntil(() => button.enabled, 3f));
                s.Clear.OnClearButton();
                Assert.True(UnityHost.RunUntil(() => s.Clear.IsClearScreen, 5f));
            }
            // In both cases the run ends on the clear screen. The background tag is that of the
            // second room registered above, the UI camera is on, and the stage's clear flag is
            // stored as 1.
            Assert.True(s.Clear.IsClearScreen);
            Assert.Equal("ステージクリア", s.Bg.GetBgTag);
            Assert.True(s.UICam.enabled);
            Assert.Equal(1, PlayerPrefs.GetInt("stage1_clear"));
        }

        [Fact]
        public void J36_RoomEventsByTag()
        {
            var calls = new List<string>();
            CommonMethod common = null;
            BaseBgMethod[] rooms = null;
            UnityHost.Build(() =>
            {
                var bg = new GameObject("Bg");
                common = bg.AddComponent<CommonMethod>();
                // Four room components share one object with CommonMethod, and each lists the tags
                // its buttons raise.
                rooms = new BaseBgMethod[] { bg.AddComponent<Room01Method>(), bg.AddComponent<Room02Method>(),
                    bg.AddComponent<Room03Method>(), bg.AddComponent<Room04Method>() };
                // The tags the scene's editor tool lists on each room.
                rooms[0].GetEventTags.Add(new BaseBgMethod.Options("脱出ドア"));
                rooms[1].GetEventTags.Add(new BaseBgMethod.Options("ベッド"));
                rooms[1].GetEventTags.Add(new BaseBgMethod.Options("枕"));
                rooms[2].GetEventTags.Add(new BaseBgMethod.Options("机"));
                rooms[3].GetEventTags.Add(new BaseBgMethod.Options("バルブ"));
            });
            common.Init(null);
            common.SetEvent("脱出ドア", () => calls.Add("door"));
            // Events can be set by tag and action, from a list of Option, or from a single Option.
            common.SetEvent(new List<Option> { new Option("ベッド", () => calls.Add("bed")), new Option("机", () => calls.Add("desk")) });
            common.SetEvent(new Option("バルブ", () => calls.Add("valve")));
            // A second SetEvent for バルブ replaces the first handler, so only valve2 appears in the
            // calls.
            common.SetEvent("バルブ", () => calls.Add("valve2"));
            // No room lists 窓, so this SetEvent and the ExecutionEvent below each log a message,
            // two in all.
            common.SetEvent("窓", () => calls.Add("window"));

            // The rooms' wired handlers, as the background buttons call them.
            foreach (var (room, handler) in new[] { (0, "OnEscapeDoor"), (1, "OnBed"), (1, "OnPillow"), (2, "OnDesk"), (3, "OnValve") })
                UnityHost.Call(rooms[room], handler);
            // ExecutionEvent runs the handler stored for the Option's tag; the Option's own action
            // is null here, and the stored bed handler runs.
            common.ExecutionEvent(new Option("ベッド", null));
            common.ExecutionEvent("窓");

            // Order trace: door, bed, desk and valve2 come from the room handlers (the pillow adds
            // nothing), then bed comes again from ExecutionEvent.
            Assert.Equal(new[] { "door", "bed", "desk", "valve2", "bed" }, calls);
            Assert.Equal(2, UnityHost.Log.FindAll(l => l.Contains("[窓]が定義されてるクラスがないよ！！")).Count);
            Assert.Contains(UnityHost.Log, l => l.Contains("枕------>イベントがないよ！！！"));
        }

        [Fact]
        public void J37_EventLists()
        {
            var calls = new List<string>();
            AddEventSystem one = null;
            AddEventsSystem many = null;
            SenderSystem sender = null;
            UnityHost.Build(() =>
            {
                var go = new GameObject("Events");
                one = go.AddComponent<AddEventSystem>();
                many = go.AddComponent<AddEventsSystem>();
                sender = go.AddComponent<SenderSystem>();
            });
            UnityAction a = () => calls.Add("a");
            // RemoveEvent finds a handler by its delegate instance, so a is kept in a variable to
            // remove it later.
            one.AddEvent(a);
            one.AddEvent(() => calls.Add("b"));
            one.Execute();
            one.RemoveEvent(a);
            one.Execute();
            // The first Execute runs a then b; after a is removed, only b runs.
            Assert.Equal(new[] { "a", "b", "b" }, calls);

            calls.Clear();
            many.AddEvent("door", a);
            many.AddEvent("box", () => calls.Add("box"));
            // Handlers under one key run in the order they were added. RemoveEvent(a) takes a out
            // of door without naming the key, and an unknown key runs nothing.
            many.AddEvent("door", () => calls.Add("door"));
            many.Execute("door");
            many.RemoveEvent(a);
            many.Execute("door");
            many.Execute("none");
            Assert.Equal(new[] { "a", "door", "door" }, calls);

            calls.Clear();
            // A message sent before any listener exists is lost; it is not replayed when the
            // listener arrives.
            sender.OnStartEvent("lost");
            sender.AddEvent(text => calls.Add("sent " + text));
            sender.OnStartEvent("hello");
            Assert.Equal(new[] { "sent hello" }, calls);
        }
    }
}
