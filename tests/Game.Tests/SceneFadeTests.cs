/*
 * Exercises scene lookup and additive loading through SceneMerge and AddSceneManager, and fades
 * through CameraFade, in a booted stage scene. BootStage builds the stage with the fade and both
 * scene services wired by field, registers a UI scene holding one UIRoot, and boots. The stage
 * list comes from TitleScenes.Data. Timings are checked by running the engine clock and reading
 * CameraFade's alpha and active flag.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class SceneFadeTests : EngineTest
    {
        // A stage scene holding the fade, SceneMerge with the SceneData and an AddSceneManager listing "UI" and "OtherUI".
        static void BootStage(string name, SceneData data)
        {
            UnityHost.RegisterScene(name, () =>
            {
                TitleScenes.BuildCameraFade();
                // SceneMerge reads the stage order from scenedata; loadscenes decides which scenes
                // Add() with no argument loads.
                UnityHost.SetField(new GameObject("SceneMerge").AddComponent<SceneMerge>(), "scenedata", data);
                UnityHost.SetField(new GameObject("AddSceneManager").AddComponent<AddSceneManager>(), "loadscenes", new[] { "UI", "OtherUI" });
            });
            UnityHost.RegisterScene("UI", () => new GameObject("UIRoot"));
            UnityHost.Boot(name);
        }

        /// <summary>
        /// Names of the loaded scenes in SceneManager's order, used to see which additive loads
        /// landed and in what order.
        /// </summary>
        static string[] Loaded() => Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToArray();

        [Fact]
        public void J33_SceneAndFadeServices()
        {
            BootStage("Stage03", TitleScenes.Data(TitleScenes.Scenes));
            Assert.Equal("Stage03", SceneMerge.GetActiveSceneName());
            // Stage03 yields ID 3; the two-argument overload formats it back as the prefix Stage
            // plus two digits (d2).
            Assert.Equal(3, SceneMerge.GetActiveSceneID());
            Assert.Equal("Stage03", SceneMerge.GetActiveSceneID("Stage", "d2"));
            Assert.True(SceneMerge.IsStage("Select"));
            Assert.False(SceneMerge.IsStage("UI"));
            Assert.Equal("Stage04", SceneMerge.NextStageSceneName());
            // The data holds seven stage scenes; Select counts as a stage while UI does not.
            Assert.Equal(7, SceneMerge.StageSceneCount());

            // Add() loads both listed scenes; the wait ends once three scenes, stage, UI and
            // OtherUI, are loaded.
            AddSceneManager.Add();
            Assert.True(UnityHost.RunUntil(() => SceneManager.sceneCount == 3, 1f));
            Assert.Equal("UIRoot", SceneMerge.GetSceneRootObject("UI").Single().name);
            // Adding UI again loads nothing more, and Extra, asked for through AddSceneManager,
            // lands after Extra2, asked for directly through SceneMerge.
            AddSceneManager.Add("UI");
            AddSceneManager.Add("Extra");
            SceneMerge.AddLoadSceneAsync("OtherUI");
            SceneMerge.AddLoadSceneAsync("Extra2");
            UnityHost.Run(0.5f);
            Assert.Equal(new[] { "Stage03", "UI", "OtherUI", "Extra2", "Extra" }, Loaded());
            // The unload takes effect within one frame.
            SceneMerge.UnloadSceneAsync("Extra");
            UnityHost.Step();
            Assert.Equal(new[] { "Stage03", "UI", "OtherUI", "Extra2" }, Loaded());

            // Turning the camera on leaves the fade fully opaque at alpha 1; a 0.5 s Out fade then
            // brings alpha near 0 and ends the fade.
            CameraFade.SetCameraActive(true);
            Assert.True(CameraFade.IsActive);
            Assert.Equal(1f, CameraFade.Instance.Alpha);
            CameraFade.Start(CameraFade.Mode.Out, 0.5f);
            Assert.True(UnityHost.RunUntil(() => !CameraFade.IsActive, 1f));
            Assert.InRange(CameraFade.Instance.Alpha, 0f, 0.05f);

            // With the lock set, Trans still changes the scene, but the screen stays covered at
            // alpha 1 for as long as the lock holds; releasing it lets the fade clear within 2 s.
            CameraFade.IsFadeLock = true;
            CameraFade.Trans(0.5f, "Stage04");
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().name == "Stage04", 1f));
            UnityHost.Run(3f);
            Assert.True(CameraFade.IsActive);
            Assert.Equal(1f, CameraFade.Instance.Alpha);
            CameraFade.IsFadeLock = false;
            Assert.True(UnityHost.RunUntil(() => !CameraFade.IsActive, 2f));
            Assert.Equal(0f, CameraFade.Instance.Alpha);
            // Trans replaced the whole scene set, so no additive scene is left.
            Assert.Equal(new[] { "Stage04" }, Loaded());
        }

        [Fact]
        public void Fade_LockHoldsOnlyOutAndTrans_TransHoldsIntervalUnlessWaitGiven()
        {
            BootStage("Stage01", TitleScenes.Data(TitleScenes.Scenes));
            CameraFade.IsFadeLock = true;
            bool acted = false;
            // Under the lock an In fade still finishes and runs its callback, while the Out fade
            // after it stays opaque until the lock is released.
            CameraFade.Start(CameraFade.Mode.In, 0.2f, () => acted = true);
            Assert.True(UnityHost.RunUntil(() => !CameraFade.IsActive, 1f));
            Assert.True(acted);
            CameraFade.Start(CameraFade.Mode.Out, 0.2f);
            UnityHost.Run(2f);
            Assert.True(CameraFade.IsActive);
            Assert.Equal(1f, CameraFade.Instance.Alpha);
            CameraFade.IsFadeLock = false;
            Assert.True(UnityHost.RunUntil(() => !CameraFade.IsActive, 1f));

            // Trans(0.2) with no wait takes about 1.35 to 1.6 s, so it holds an interval between
            // its fades; passing 0 as the wait cuts it to about 0.35 to 0.6 s, close to the two
            // 0.2 s fades alone.
            float start = Time.time;
            CameraFade.Trans(0.2f);
            Assert.True(UnityHost.RunUntil(() => !CameraFade.IsActive, 3f));
            Assert.InRange(Time.time - start, 1.35f, 1.6f);
            start = Time.time;
            CameraFade.Trans(0.2f, 0f);
            Assert.True(UnityHost.RunUntil(() => !CameraFade.IsActive, 3f));
            Assert.InRange(Time.time - start, 0.35f, 0.6f);
        }

        [Theory]
        [InlineData("Stage07", "Home")]
        [InlineData("Stage01", "Home")]
        [InlineData("Stage02", "Stage03")]
        public void SceneMerge_NextStageNeedsOneEnabledEntry(string scene, string next)
        {
            var data = TitleScenes.Data(TitleScenes.Scenes);
            // With Stage02 disabled, the stage after Stage01 is Home rather than Stage03, Stage02
            // itself still leads to Stage03, and Stage07 leads to Home; the count stays seven.
            data.SceneInfos.Single(info => info.name == "Stage02").iseneble = false;
            BootStage(scene, data);
            Assert.Equal(next, SceneMerge.NextStageSceneName());
            Assert.False(SceneMerge.IsStage("Stage02"));
            Assert.Equal(7, SceneMerge.StageSceneCount());
        }
    }
}
