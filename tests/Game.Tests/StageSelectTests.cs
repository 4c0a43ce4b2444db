/*
 * Tests the stage-select screen in its NGUI and uGUI forms. Each test registers a "Select" builder
 * that assembles the objects a scene file would hold, boots it, and waits until the screen has
 * started and the fade is no longer active. It then checks the released and cleared flags, which
 * come from PlayerPrefs, and follows taps and the home button into the next scene. Open reloads
 * Select and waits on the test's own start condition, and Reach waits for the target scene with
 * the fade locked.
 */
using System;
using System.Linq;
using UI.StageSelect;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StageSelectTests : EngineTest
    {

        // The "Select" scene's common part: the fade (kept from the first load), the scene list, the interstitial.
        static void Common()
        {
            // The null check means only the first build creates a fade; every later reload of
            // Select reuses the surviving one.
            if (GameObject.FindObjectOfType<CameraFade>() == null) TitleScenes.BuildCameraFade();
            // The scene list goes into SceneMerge's private "scenedata" field by name. The NGUI
            // test's stage 8 tap expects this list to send it home.
            UnityHost.SetField(new GameObject("SceneMerge").AddComponent<SceneMerge>(), "scenedata", TitleScenes.Data(TitleScenes.Scenes));
            // The NGUI test's start condition counts the "interstitial stageselect" entries in
            // AdManager.History, and this object is present in every Select build.
            new GameObject("AdInterstitial").AddComponent<AdInterstitial>();
        }

        /// <summary>
        /// First throws if the settings asset has no "stselect_showrate" entry. The NGUI test sets
        /// "100" and expects an interstitial on every opening; the uGUI test sets "0" and expects
        /// none.
        /// </summary>
        static void Rate(string value) => Act.ActDataUtility.GetAssetData.GetDatas.First(d => d.Key == "stselect_showrate").SetValue(value);

        /// <summary>
        /// SetParent with worldPositionStays false keeps the new object at the parent's origin.
        /// </summary>
        static GameObject Child(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// One Step lets the load take effect before waiting. The wait allows 5 seconds, and the
        /// assert fails the test if the condition never holds.
        /// </summary>
        static void Open(Func<bool> started)
        {
            SceneManager.LoadScene("Select");
            UnityHost.Step();
            Assert.True(UnityHost.RunUntil(() => started() && !CameraFade.IsActive, 5f));
        }

        // The fade stays locked at full cover until the next scene releases it.
        static void Reach(string scene) => Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == scene && CameraFade.IsFadeLock, 10f));

        [Fact]
        public void J05_StageSelect_Ngui()
        {
            Rate("100");
            PlayerPrefs.SetInt("stage2_release", 1);
            PlayerPrefs.SetInt("stage8_release", 1);
            // Stage 3 is marked cleared but never released. The expectations below show it read as
            // neither released nor cleared.
            PlayerPrefs.SetInt("stage1_clear", 1);
            PlayerPrefs.SetInt("stage2_clear", 1);
            PlayerPrefs.SetInt("stage3_clear", 1);
            UIStageSelect select = null;
            UIGrid grid = null;
            // Only one template level is built under the grid. The eight labels give eight levels
            // numbered 1 to 8, all under the grid.
            UnityHost.RegisterScene("Select", () =>
            {
                Common();
                select = new GameObject("StageSelect").AddComponent<UIStageSelect>();
                grid = new GameObject("Grid").AddComponent<UIGrid>();
                // Four per line with eight levels makes two rows, so level 5 (index 4) opens the
                // second row at (0, -200, 0), one NGUI default cell height down.
                grid.maxPerLine = 4;
                var level = Child("Level", grid.transform).AddComponent<UIStageLevel>();
                foreach (var name in new[] { "release", "disable", "clear" })
                    UnityHost.SetField(level, name, Child(name, level.transform).AddComponent<UI2DSprite>());
                foreach (var name in new[] { "number", "selection" })
                    UnityHost.SetField(level, name, Child(name, level.transform).AddComponent<UILabel>());
                UnityHost.SetField(level, "coll", level.gameObject.AddComponent<BoxCollider2D>());
                UnityHost.SetField(select, "baselevel", level);
                var labels = UnityHost.GetField<StageExtension.StringList>(select, "labels");
                foreach (var label in new[] { "壱", "弐", "参", "四", "五", "六", "七", "八" }) labels.Add(label);
            });
            UnityHost.Boot("Select");
            // shown counts the interstitials already seen. started holds only once History has
            // more entries than that, so raising shown before each reopen demands a fresh
            // interstitial.
            int shown = 0;
            Func<bool> started = () => AdManager.History.Count(h => h == "interstitial stageselect") > shown;
            Assert.True(UnityHost.RunUntil(() => started() && !CameraFade.IsActive, 5f));

            // The test never set stage1_release; opening the screen stored it.
            Assert.Equal(1, PlayerPrefs.GetInt("stage1_release"));
            Assert.Equal("op_end", AudioController.GetCurrentMusic().audioID);
            var levels = grid.GetComponentsInChildren<UIStageLevel>();
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7", "8" }, levels.Select(l => l.Number));
            // The clone at index 1 carries exactly one OnButtonClick handler, so cloning did not
            // add the template's handler as a second.
            Assert.Single(UnityHost.GetField<Delegate>(levels[1], "OnButtonClick").GetInvocationList());   // a clone has its own handler only
            Assert.Equal(new[] { true, true, false, false, false, false, false, true }, levels.Select(l => l.IsRelease));
            Assert.Equal(new[] { true, true, false, false, false, false, false, false }, levels.Select(l => l.IsClear));
            Assert.Equal("弐", levels[1].Selection);
            // An unreleased level shows this placeholder instead of its label, and its collider is
            // turned off.
            Assert.Equal("？？？？？？", levels[2].Selection);
            Assert.False(UnityHost.GetField<BoxCollider2D>(levels[2], "coll").enabled);
            Assert.Equal(new Vector3(0, -200, 0), levels[4].transform.localPosition);

            // Stage 8 is no scene of the build: its tap goes home.
            UnityHost.SendMessage(levels[7].gameObject, "OnButtonTap");
            Reach("Home");
            Assert.Contains("btn_move", AudioController.Played);

            shown = 1;
            Open(started);
            // Stage 2 was released in prefs, so its tap loads Stage02.
            UnityHost.SendMessage(grid.GetComponentsInChildren<UIStageLevel>()[1].gameObject, "OnButtonTap");
            Reach("Stage02");

            shown = 2;
            Open(started);
            // OnHome is called directly rather than through a tap.
            select.OnHome();
            Reach("Home");
        }

        [Fact]
        public void J06_StageSelect_Ugui()
        {
            Rate("0");
            PlayerPrefs.SetInt("stage2_release", 1);
            PlayerPrefs.SetInt("stage2_clear", 1);
            UIStageSelectUGUI select = null;
            UIStageLevelUGUI[] levels = null;
            var locked = new Color(0.5f, 0.5f, 0.5f, 1f);
            UnityHost.RegisterScene("Select", () =>
            {
                Common();
                select = new GameObject("StageSelect").AddComponent<UIStageSelectUGUI>();
                // The buttons are listed directly with no template cloning, so there are exactly
                // three levels.
                var buttons = UnityHost.GetField<UIStageLevelUGUIList>(select, "buttons");
                levels = new UIStageLevelUGUI[3];
                for (int i = 0; i < levels.Length; i++)
                {
                    var level = levels[i] = Child("Level" + (i + 1), select.transform).AddComponent<UIStageLevelUGUI>();
                    var color = level.gameObject.AddComponent<uGUIChildColor>();
                    // The uGUIChildColor colours the graphics in its "childs" list, which holds
                    // one Image here.
                    UnityHost.GetField<System.Collections.Generic.List<Graphic>>(color, "childs").Add(Child("Image", level.transform).AddComponent<Image>());
                    UnityHost.SetField(level, "button", color);
                    foreach (var name in new[] { "release", "release_number", "clear" })
                        UnityHost.SetField(level, name, Child(name, level.transform));
                    UnityHost.SetField(level, "anima", level.gameObject.AddComponent<Animator>());
                    UnityHost.SetField(level, "pre_color", locked);
                    buttons.Add(level);
                }
            });
            UnityHost.Boot("Select");
            // The builder reassigns levels on each load, so this condition always reads the
            // current scene's third button.
            Func<bool> started = () => levels[2].Index == 3;
            Assert.True(UnityHost.RunUntil(() => started() && !CameraFade.IsActive, 5f));

            Assert.Equal(new[] { true, true, false }, levels.Select(l => l.IsRelease));
            Assert.Equal(new[] { false, true, false }, levels.Select(l => l.IsClear));
            Assert.Equal(locked, levels[2].GetComponentInChildren<Image>().color);
            Assert.DoesNotContain("interstitial stageselect", AdManager.History);

            // A locked stage ignores the tap; a released one loads.
            levels[2].OnLevel();
            // Two seconds of frames pass while the scene must stay "Select", showing the locked
            // level did nothing.
            UnityHost.Run(2f);
            Assert.Equal("Select", SceneManager.GetActiveScene().name);
            levels[1].OnLevel();
            Reach("Stage02");
            Assert.Contains("btn_start_next", AudioController.Played);

            // Reopening without ads waits only for the button index and the fade.
            Open(started);
            select.OnHome();
            Reach("Home");
            Assert.Contains("btn", AudioController.Played);
        }
    }
}
