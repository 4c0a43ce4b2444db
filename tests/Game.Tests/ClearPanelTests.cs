/*
 * Tests the stage clear panel from the stage's end through each of its four exit buttons, against
 * a local game server. The constructor keeps the old GAME_SERVER_URL, starts the server in the
 * test's directory and points the variable at it; Dispose restores the kept value before stopping
 * the server. Each case boots Stage01 with its rooms and a disabled fader, drives the clear
 * sequence frame by frame, and checks prefs, sounds, the ad and the single posted log. It then
 * calls one button method and waits for its scene.
 */
using System;
using EscapeSystem;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class ClearPanelTests : EngineTest
    {
        readonly GameServerStub server = new GameServerStub();
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the value found before
        /// the test, possibly null, for Dispose to put back.
        /// </summary>
        readonly string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");

        public ClearPanelTests()
        {
            server.Start(Dir);
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        }

        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
            server.Stop();
            base.Dispose();
        }

        /// <summary>
        /// Each row pairs a clear panel method, called by name, with the scene it must load;
        /// OnRetry reloads Stage01 itself.
        /// </summary>
        [Theory]
        [InlineData("OnHome", "Home")]
        [InlineData("OnSelect", "Select")]
        [InlineData("OnRetry", "Stage01")]
        [InlineData("OnNext", "Stage02")]
        public void J20_ClearPanel(string button, string scene)
        {
            BgObjGroup room = null;
            var s = StageScenes.Register("Stage01", typeof(Stage01), sc =>
            {
                // room is captured so the test can later see it become null once the stage has
                // cleaned up.
                room = sc.Room("さくらの部屋", "さくらの部屋", true);
                room.EventList.Add(StageScenes.Add<BgObjEvent>(StageScenes.Go("Box3D", room.transform), "eventtag", "box3d")); // no sprite
                sc.Room("アップ", "さくらの部屋の窓(イベント)");
                sc.Room("アップ", "メモ");
                var fader = StageScenes.Make<SpriteGroupTweenAlpha>("Fader", sc.Manager.transform);
                fader.enabled = false;
                // The fader's finish event calls FadeOutFinish on the manager, and the fader is
                // set into the manager's private bg so the stage fades through it.
                fader.OnFinish.AddPersistentListener(((Stage01)sc.Manager).FadeOutFinish);
                UnityHost.GetField<Stage01.Bg>(sc.Manager, "bg").fader = fader;
            });
            Assert.True(s.Boot());
            Assert.True(s.RunSending(() => AudioController.Played.Contains("bgm") && !s.TextWindow.IsActive && s.Bg.IsColl == false));
            var m = (Stage01)s.Manager;
            // The first BoxCollider2D under the clear panel stands for its button; whether it is
            // enabled shows when the button can be pressed.
            var button2d = s.Clear.GetComponentInChildren<BoxCollider2D>();

            m.OnGetMemo();                                         // the stage's end: FadeStart through its IClear
            Assert.True(s.RunSending(() => s.Clear.IsFadeScreen));
            Assert.Equal(1, PlayerPrefs.GetInt("stage1_clear"));
            Assert.Equal(1, PlayerPrefs.GetInt("stage2_release"));
            Assert.Contains("clear", AudioController.Played);
            Assert.False(button2d.enabled);
            Assert.True(UnityHost.RunUntil(() => button2d.enabled, 3f));   // the fade to 0.3, then the button
            s.Clear.OnClearButton();
            Assert.False(button2d.enabled);
            Assert.True(UnityHost.RunUntil(() => s.Clear.IsClearScreen, 5f));  // the fade to 1, then EventStart
            Assert.False(s.Clear.IsFadeScreen);
            Assert.Contains("rectangle show レクタングル", AdManager.History);
            Assert.True(UnityHost.RunUntil(() => m.IsCleared && room == null, 3f));   // IClean → IDustClean

            Assert.Equal(new[] { ("/log", "type=clearstage&value=1") }, server.Posts);   // posted through WWW, frame by frame
            s.Clear.SetData();                                     // cleared before: no second log
            // Two frames give any post SetData might start time to reach the server before the
            // count is checked.
            UnityHost.Step(2);
            Assert.Single(server.Posts);

            s.Clear.OnMail();
            // OpenedURLs[^1] is the last URL opened, the one OnMail just opened.
            Assert.StartsWith("mailto:support@example.com?subject=", UnityHost.OpenedURLs[^1]);
            var before = SceneManager.GetActiveScene();
            // UnityHost.Call invokes the method by name, so all four rows share this body.
            UnityHost.Call(s.Clear, button);
            // The scene must also differ from the one held before, so OnRetry, whose scene keeps
            // the name Stage01, passes only after a fresh load.
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == scene && !SceneManager.GetActiveScene().Equals(before), 5f));
        }
    }
}
