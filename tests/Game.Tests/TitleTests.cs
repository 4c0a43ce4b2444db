/*
 * Boots the home scene and checks the title screen's start-up fade, its ads, its sounds and the
 * buttons that leave it or open services. Boot registers the title scenes and returns the Home
 * component. Title also runs the host until the fade has ended with the title track playing, which
 * is the state most tests start from. The checks read recorded lists: AdManager.History for ad
 * calls, AudioController.Played for sounds and UnityHost.OpenedURLs for links, along with saved
 * PlayerPrefs values. The fade's IsFadeLock and IsActive state is static, and the tests set or
 * read it to follow scene changes.
 */
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class TitleTests : EngineTest
    {
        /// <summary>
        /// Returns the Home found after booting, before any host step has run.
        /// </summary>
        static Home Boot()
        {
            TitleScenes.Register();
            UnityHost.Boot("Home");
            return Object.FindObjectOfType<Home>();
        }

        /// <summary>
        /// Waits up to five host seconds for the fade to end with the title track playing; the
        /// assert fails the test if that never happens.
        /// </summary>
        static Home Title()
        {
            var home = Boot();
            Assert.True(UnityHost.RunUntil(() => !CameraFade.IsActive && AudioController.IsPlaying("title"), 5f));
            return home;
        }

        [Fact]
        public void J01_StartToTitle()
        {
            // With the portrait view saved off and the stage7 clear flag set, the boot reads both:
            // IsChara turns false and the cleared marker is shown.
            PlayerPrefs.SetInt("ischara", 0);
            PlayerPrefs.SetInt("stage7_clear", 1);
            var home = Boot();
            Assert.False(CharaSwitch.IsChara);
            Assert.True(BlackBord.GetBool("transit_home"));
            Assert.True(UnityHost.GetField<GameObject>(home, "cleared").activeSelf);
            UnityHost.Step();
            // One step in, the fade is running at alpha 1.
            Assert.True(CameraFade.IsActive);
            Assert.Equal(1f, CameraFade.Instance.Alpha);
            Assert.True(UnityHost.RunUntil(() => AudioController.IsPlaying("title"), 5f));
            Assert.False(CameraFade.IsActive);
            // Once the fade ends, its canvas is disabled as well.
            Assert.False(UnityHost.GetField<Canvas>(CameraFade.Instance, "canvas").enabled);
            // SoundControl sits in the DontDestroyOnLoad scene while Home is the only loaded
            // scene.
            Assert.Equal("DontDestroyOnLoad", Object.FindObjectOfType<SoundControl>().gameObject.scene.name);
            Assert.Equal(1, SceneManager.sceneCount);
            // On a fresh boot the ads are initialised and then shown.
            Assert.Equal(new[] { "escape init", "escape show" }, AdManager.History);
            Assert.Equal("show", UnityHost.GetField<Animator>(home, "title").CurrentState);
        }

        [Fact]
        public void Title_NoAdsOnceRemovalBought()
        {
            // With the ad removal marked as paid, no ad call is made at all.
            IAPExtention.paid = true;
            var home = Title();
            Assert.Empty(AdManager.History);
            Assert.False(home.IsIAPRestore);
            Assert.Equal("show", UnityHost.GetField<Animator>(home, "title").CurrentState);
        }

        [Fact]
        public void Title_BackFromSelect_ShowsAdPackageThenBanner()
        {
            Title().OnStageSelect();
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == "Select", 2f));
            // The fade is unlocked so the run can wait for it to end in Select, then locked again
            // before the timed transition back to Home.
            CameraFade.IsFadeLock = false;
            Assert.True(UnityHost.RunUntil(() => !CameraFade.IsActive, 3f));
            // Clearing the history keeps only the calls made on returning to Home.
            AdManager.History.Clear();
            CameraFade.IsFadeLock = true;
            CameraFade.Trans(0.5f, "Home");
            Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<ActPackage>()?.IsShown == true, 5f));
            Assert.False(CameraFade.IsActive);
            // Coming back from Select loads and shows the package instead of showing the banner
            // straight away.
            Assert.Equal(new[] { "escape init", "package load", "package show" }, AdManager.History);
            Assert.Equal("title", AudioController.Played[^1]);
            var home = Object.FindObjectOfType<Home>();
            // Hiding the package plays the close sound and only then shows the banner.
            UnityHost.GetField<ActPackage>(home, "actpackage").Hide();
            Assert.Equal("escape show", AdManager.History[^1]);
            Assert.Equal("btn_close", AudioController.Played[^1]);
            Assert.Equal("show", UnityHost.GetField<Animator>(home, "title").CurrentState);
        }

        /// <summary>
        /// Each row gives a button method called by name, the saved gameplay value before the call,
        /// and the scene that must load; OnGameStart goes to Stage01 at 0 and to Select at 1.
        /// </summary>
        [Theory]
        [InlineData("OnGameStart", 0, "Stage01")]
        [InlineData("OnGameStart", 1, "Select")]
        [InlineData("OnStageSelect", 0, "Select")]
        [InlineData("OnContinue", 0, "Stage01")]
        [InlineData("OnDialogYes", 0, "Stage01")]
        [InlineData("OnDialogNo", 0, "Stage01")]
        public void J02_LeaveTitle(string button, int gameplay, string next)
        {
            PlayerPrefs.SetInt("gameplay", gameplay);
            UnityHost.Call(Title(), button);
            Assert.True(CameraFade.IsFadeLock);
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == next, 2f));
            Assert.True(CameraFade.IsActive);
            // OnGameStart saves gameplay as 1, and every other button keeps the value set before
            // it.
            Assert.Equal(button == "OnGameStart" ? 1 : gameplay, PlayerPrefs.GetInt("gameplay"));
            // Only OnDialogNo saves the no-portrait view as 0; the read defaults to 1, so every
            // other row passes with 1.
            Assert.Equal(button == "OnDialogNo" ? 0 : 1, PlayerPrefs.GetInt("ischara", 1));
            Assert.Equal("escape hide", AdManager.History[^1]);
            // OnStageSelect and OnContinue play "btn", while the other buttons play the start
            // sound.
            Assert.Equal(button == "OnStageSelect" || button == "OnContinue" ? "btn" : "btn_start_next", AudioController.Played[^1]);
        }

        [Fact]
        public void Title_ButtonsIgnoredWhileTheFadeRuns()
        {
            var home = Boot();
            // One step in, the fade is running.
            UnityHost.Step();
            home.OnGameStart();
            home.OnStageSelect();
            home.OnMail();
            home.OpenPolicy();
            // None of the four presses during the fade takes effect, so gameplay is still 0.
            Assert.Equal(0, PlayerPrefs.GetInt("gameplay"));
            Assert.True(UnityHost.RunUntil(() => AudioController.IsPlaying("title"), 5f));
            // After the fade OnGameStart begins leaving the title. The later OnStageSelect and
            // OnMail are ignored: no link opens and no "btn" sound is recorded.
            home.OnGameStart();
            home.OnStageSelect();
            home.OnMail();
            Assert.Empty(UnityHost.OpenedURLs);
            Assert.Equal(new[] { "title", "get", "btn_start_next" }, AudioController.Played);
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == "Stage01", 2f));
        }

        [Fact]
        public void J03_TitleServices()
        {
            var home = Title();
            // Each service button opens one link, and they are recorded in call order.
            home.OnMail();
            home.OpenPolicy();
            home.OnOtherEscape();
            Assert.Equal(new[]
            {
                "mailto:support@game-maker.example?subject=android%201.0.0%20%E3%81%95%E3%81%8F%E3%82%89%E3%81%BE%E3%81%A4%E3%82%8A%EF%BC%9A%E4%B8%8D%E5%85%B7%E5%90%88%E5%A0%B1%E5%91%8A",
                "https://game-maker.example/api/template/escape/privacypolicy.html",
                "https://escape-games.example/other",
            }, UnityHost.OpenedURLs);
            home.OnSoundControl();
            Assert.True(Object.FindObjectOfType<SoundControl>().GetComponent<Canvas>().enabled);
            // Four buttons are pressed but only three "btn" sounds follow the title track, so one
            // of the four plays no button sound.
            Assert.Equal(new[] { "title", "btn", "btn", "btn" }, AudioController.Played);
        }
    }
}
