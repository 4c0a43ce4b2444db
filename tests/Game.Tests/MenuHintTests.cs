/*
 * Drives the in-game menu and the hint screen of a registered one-room stage through their public
 * handlers. It checks the effects on music, tap blocking, ad placements, the store dialog and
 * scene changes. Each test builds the stage with Stage(), boots it, then calls menu or hint
 * methods in sequence, so later steps depend on state left by earlier ones, such as the rectangle
 * coming back once the sound panel hides. The hint test serves hint and answer files from a folder
 * under Dir through a local game server. The server's URL goes to the game in GAME_SERVER_URL, and
 * the old value is restored afterwards.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MenuHintTests : EngineTest
    {
        /// <summary>
        /// Registers Stage01 with BaseGameManager as its manager, one room and one close-up named
        /// 机. Each test calls this again before booting.
        /// </summary>
        static StageScenes Stage() => StageScenes.Register("Stage01", typeof(BaseGameManager), st =>
        {
            st.Room("さくらの部屋", "さくらの部屋", true);
            st.CloseUp("机");
        });

        /// <summary>
        /// Reads a field by name through UnityHost; used to reach the sound canvas, the store
        /// system, the dialog and the info text the screens hold.
        /// </summary>
        static T Field<T>(object o, string name) => UnityHost.GetField<T>(o, name);

        [Fact]
        public void J26_InGameMenu()
        {
            var s = Stage();
            s.StageText("机", "机だ");
            Assert.True(s.Boot());
            var menu = s.Menu;
            var ads = AdManager.Instance;
            // Music is started before the menu opens so the test can see the menu pause it and
            // resume it on close.
            var music = AudioController.PlayMusic("bgm");

            // The top bar's menu button opens it: music paused, taps blocked, a rectangle in place of the banners.
            s.Topbar.Home.EventExecute();
            Assert.True(menu.IsActive);
            Assert.True(music.IsPaused);
            Assert.True(s.Bg.IsColl);
            Assert.Empty(ads.ShownBanners);
            Assert.Equal(new[] { "レクタングル" }, ads.ShownRectangles);
            Assert.Contains("up", AudioController.Played);
            menu.MenuClose();
            Assert.False(menu.IsActive);
            Assert.False(music.IsPaused);
            Assert.False(s.Bg.IsColl);
            Assert.Empty(ads.ShownRectangles);
            // SetEquals is used because only which banners return is checked, not their order.
            Assert.True(ads.ShownBanners.SetEquals(new[] { "上段バナー", "下段バナー" }));
            Assert.Contains("btn_close", AudioController.Played);

            // Over a close-up the close-up's taps are blocked instead, and freed again.
            s.Up.Show("机");
            // Two frames are run after showing the close-up before the menu opens, and the
            // assertions then find the close-up's taps blocked rather than the background's.
            UnityHost.Step(2);
            menu.MenuShow();
            Assert.True(s.Up.IsColl);
            // Closing through MenuClose_NoSE still frees the close-up and resumes the music.
            menu.MenuClose_NoSE();
            Assert.False(s.Up.IsColl);
            Assert.False(music.IsPaused);

            // The sound panel: the rectangle makes way, and its closing reaches OptionHide.
            menu.MenuShow();
            // OnSV opens the sound panel over the menu: the menu itself stops taking taps and the
            // panel's Canvas field named self is enabled.
            menu.OnSV();
            Assert.True(menu.IsColl);
            Assert.True(Field<Canvas>(s.Sound, "self").enabled);
            Assert.Empty(ads.ShownRectangles);
            // Hiding the panel directly, not through the menu, is enough to free the menu and show
            // the rectangle again.
            s.Sound.Hide();
            Assert.False(menu.IsColl);
            Assert.Equal(new[] { "レクタングル" }, ads.ShownRectangles);

            // Purchase and restore go through the hint screen's store dialog; the store answers unpaid.
            var iap = Field<IAPSystem>(s.Hint, "iapsystem");
            iap.PurchaseFaild.AddPersistentListener(s.Hint.PurchaseFaild);
            iap.PurchaseNone.AddPersistentListener(s.Hint.PurchaseNone);
            menu.OnPurchase();
            Assert.True(menu.IsColl);
            Assert.True(s.Hint.IsIAPDialog);
            Assert.True(s.Hint.IsIAPDialogBtn);
            Assert.StartsWith("購入処理中にエラーが", Field<Text>(s.Hint, "iapinfo").text);
            Assert.False(IAPExtention.GetRemoveAdsFlug());
            // Restore reuses the same dialog, now with its close button, and the info text becomes
            // the no-purchase message.
            menu.OnReStore();
            Assert.True(s.Hint.IsIAPDialogCloseBtn);
            Assert.Equal("購入情報がありません。", Field<Text>(s.Hint, "iapinfo").text);

            // Mail and other games open their links.
            menu.OnMail();
            // OnOtherEscape sets the interstitial exclusion flag and opens a second URL, recorded
            // after the mail link in OpenedURLs.
            menu.OnOtherEscape();
            Assert.StartsWith("mailto:support@example.com?subject=", UnityHost.OpenedURLs[0]);
            Assert.True(AdInterstitial.IsExclusion);
            Assert.Equal("https://goo.gl/rHvuzf", UnityHost.OpenedURLs[1]);
        }

        /// <summary>
        /// UnityHost.Call invokes the handler by name, so the menu method's name is the test data,
        /// paired with the scene it should reach.
        /// </summary>
        [Theory]
        [InlineData("OnHome", "Home")]
        [InlineData("OnSelect", "Select")]
        public void Menu_LeavesStage(string button, string scene)
        {
            var s = Stage();
            // The target scene is registered as an empty scene holding one object, so only the
            // scene change itself is observed.
            UnityHost.RegisterScene(scene, () => new GameObject(scene));
            Assert.True(s.Boot());
            // OnHome leaves this stage flag false while OnSelect keeps it true, as the assertion
            // after the call expects.
            Session.SetBool("stage01_flag", true);
            s.Menu.MenuShow();
            UnityHost.Call(s.Menu, button);
            Assert.Equal(button == "OnSelect", Session.GetBool("stage01_flag"));
            // The scene load is asynchronous, so frames are run for up to 5 s until the active
            // scene name matches.
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == scene, 5f));
        }

        [Fact]
        public void J27_HintScreen()
        {
            var folder = Path.Combine(Dir, "server", "hint");
            Directory.CreateDirectory(folder);
            // The part before the first [split] is skipped and the literal 0x0A becomes a line
            // break, so hint 1 reads 窓を and 見よう on two lines once downloaded.
            File.WriteAllText(Path.Combine(folder, "hint1.txt"), "//stage 1[split]hint_01＝窓を0x0A見よう");
            // The empty first segment and the trailing [split] with newline are dropped, leaving
            // 机の引き出し as hint 2.
            File.WriteAllText(Path.Combine(folder, "hint2.txt"), "[split]hint_01＝机の引き出し[split]\n");
            File.WriteAllText(Path.Combine(folder, "answer.txt"), "answer_01＝1234");
            var server = new GameServer.GameServerStub();
            server.Start(Path.Combine(Dir, "server"));
            // The previous value is kept so the finally block can put it back.
            var url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
            try
            {
                var s = Stage();
                Assert.True(s.Boot());
                var hint = s.Hint;
                // Boot starts the download; IsDLFinish turns true once the files have arrived, and
                // one further frame is run before TextContents is read.
                Assert.True(UnityHost.RunUntil(() => hint.IsDLFinish, 5f));
                UnityHost.Step();
                Assert.Equal("窓を\n見よう", hint.TextContents);
                Assert.False(hint.IsActive);

                // The top bar's hint button shows it and locks the stage.
                var music = AudioController.PlayMusic("bgm");
                s.Topbar.hint_button.EventExecute();
                Assert.True(hint.IsActive);
                Assert.True(music.IsPaused);
                Assert.True(s.Bg.IsColl);
                // Unlike the menu, the hint screen also locks the close-up layer, hides the bottom
                // bar and shows the upper rectangle instead of the plain one.
                Assert.True(s.Up.IsCollLock);
                Assert.False(s.Bottombar.IsActive);
                Assert.Equal(new[] { "上段レクタングル" }, AdManager.Instance.ShownRectangles);

                // Tab 1 asks for a movie; "no" goes back to hint 1.
                var dialog = Field<UI.UIHint.Dialog>(hint, "dialog");
                hint.OnTab(1);
                Assert.True(dialog.IsActive);
                Assert.Equal("動画を視聴して\nヒントを見ますか？", dialog.Text);
                Assert.Equal("", hint.TextContents);
                Assert.True(hint.IsIAPBanner);
                hint.OnMovieNo();
                Assert.False(dialog.IsActive);
                Assert.Equal("窓を\n見よう", hint.TextContents);

                // "Yes": after the reward movie, hint 2; the answer tab then opens at once; tab 0 shows hint 1.
                hint.OnTab(1);
                // Yes starts the reward movie; hint 2 appears only when it finishes, so the test
                // waits up to 3 s and checks that AdManager recorded movie FINISH.
                hint.OnMovieYes();
                Assert.True(UnityHost.RunUntil(() => hint.TextContents == "机の引き出し", 3f));
                Assert.Contains("movie FINISH", AdManager.History);
                // With the movie watched, tab 2 shows the answer 1234 at once and activates the
                // second logo.
                hint.OnTab(2);
                Assert.Equal("1234", hint.TextContents);
                Assert.True(Field<System.Collections.Generic.List<GameObject>>(hint, "logos")[1].activeSelf);
                hint.OnTab(0);
                Assert.Equal("窓を\n見よう", hint.TextContents);

                // Closing unlocks the stage and brings the banners back.
                hint.Close();
                Assert.False(hint.IsActive);
                Assert.False(s.Bg.IsColl);
                Assert.False(s.Up.IsCollLock);
                Assert.True(s.Bottombar.IsActive);
                Assert.False(music.IsPaused);
                Assert.Empty(AdManager.Instance.ShownRectangles);
                Assert.Contains("下段バナー", AdManager.Instance.ShownBanners);
            }
            finally
            {
                // Runs even when an assertion fails, so neither the variable nor the running
                // server carries into later tests.
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
                server.Stop();
            }
        }
    }
}
