/*
 * Tests asset bundle loading against a local HTTP server, one per test instance, serving files
 * from the test's directory. The constructor resets AssetBundleUtility's static IsLoaded flag and
 * points ASSET_BUNDLE_URL at the server. Dispose stops the server and clears the variable. The one
 * test first serves a manifest and bundle under the server's import path and loads them through
 * AssetBundleUtility. It then writes a larger bundle of the same name under StreamingAssets and
 * loads it through ABDataManager, so the second half depends on the first having finished and its
 * log lines being in place.
 */
using System;
using System.IO;
using ABData;
using AssetBundles;
using GameExtention;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AssetBundleTests : EngineTest
    {
        readonly GameServerStub server = new GameServerStub();

        public AssetBundleTests()
        {
            // IsLoaded is static, so it outlives each test; it is reset by reflection so that
            // AysncLoad starts a fresh load instead of finding one already done.
            typeof(AssetBundleUtility).GetProperty("IsLoaded").SetValue(null, false);
            server.Start(Directory.CreateDirectory(Path.Combine(Dir, "server")).FullName);
            Environment.SetEnvironmentVariable("ASSET_BUNDLE_URL", server.Url);
        }

        public override void Dispose()
        {
            // The server is stopped and the variable cleared before base.Dispose, which runs last.
            server.Stop();
            Environment.SetEnvironmentVariable("ASSET_BUNDLE_URL", null);
            base.Dispose();
        }

        // A manifest naming the bundle "chars", which holds the given assets.
        static void Bundles(string folder, params string[] assets)
        {
            Directory.CreateDirectory(folder);
            // The file named for the platform serves as the manifest, one bundle name per line,
            // here only chars.
            File.WriteAllText(Path.Combine(folder, "Android"), "chars\n");
            // Asset names are joined one per line; for example girl and boy give the text
            // "girl\nboy".
            File.WriteAllText(Path.Combine(folder, "chars"), string.Join("\n", assets));
        }

        static AssetBundleData Data()
        {
            var data = ScriptableObject.CreateInstance<AssetBundleData>();
            // Both names map to chars even when the server bundle holds only girl; the first half
            // asks only for girl.
            data.SetABData("chars", "girl");
            data.SetABData("chars", "boy");
            return data;
        }

        [Fact]
        public void J32_AssetBundles()
        {
            // The bundles on the server, under the game's import path.
            Bundles(Path.Combine(Dir, "server", "sakurafestival", "import", "AssetBundles", "Android"), "girl");
            DLProgressBar bar = null;
            UnityHost.Build(() =>
            {
                var utility = new GameObject("AssetBundleUtility").AddComponent<AssetBundleUtility>();
                bar = new GameObject("DLProgressBar").AddComponent<DLProgressBar>();
                UnityHost.SetField(bar, "body", new GameObject("Body"));
                UnityHost.SetField(utility, "dlprogressbar", bar);
                // The utility's private fields are filled by reflection: a progress bar with a
                // body object of its own, and the name-to-bundle data.
                UnityHost.SetField(utility, "data", Data());
            });
            AssetBundleUtility.AysncLoad();
            // Waits up to 5 seconds of virtual time for both the load to end and the bar to hide;
            // RunUntil returns false on timeout, failing the assert.
            Assert.True(UnityHost.RunUntil(() => AssetBundleUtility.IsLoaded && !bar.IsActive, 5f));
            Assert.Equal("chars", AssetBundleUtility.GetAssetBundleTag("girl"));
            var fromserver = AssetBundleManager.LoadAssetAsync("chars", "girl", typeof(Sprite));
            Assert.Equal("girl", fromserver.GetAsset<Sprite>().name);
            // Called again after IsLoaded is set, it only logs the message checked below.
            AssetBundleUtility.AysncLoad();
            Assert.Contains(UnityHost.Log, l => l.Contains("アセットバンドルの読み込みは既に終了しています。"));

            // The bundles in StreamingAssets: the start-up check finds them, the manager swaps the sprites in.
            Bundles(Path.Combine(Application.streamingAssetsPath, "AssetBundles", "Android"), "girl", "boy");
            UnityHost.Build(() => new GameObject("Finder").AddComponent<AssetsPathFinder>());
            UnityHost.Step();
            // FindAll runs over the whole log, so these three start-up checks must be the only
            // lines ending in >OK, in this order.
            Assert.Equal(new[] { "Log: assetsbundle--------->OK", "Log: os------------------->OK", "Log: setting-------------->OK" },
                UnityHost.Log.FindAll(l => l.EndsWith(">OK")));

            ABDataManager manager = null;
            ABDataToSprite girl = null, boy = null;
            UnityHost.Build(() =>
            {
                manager = new GameObject("ABDataManager").AddComponent<ABDataManager>();
                UnityHost.SetField(manager, "data", Data());
                girl = new GameObject("Girl").AddComponent<ABDataToSprite>();
                girl.render = girl.gameObject.AddComponent<SpriteRenderer>();
                boy = new GameObject("Boy").AddComponent<ABDataToSprite>();
                boy.ui2d = boy.gameObject.AddComponent<UI2DSprite>();
                // Each item becomes a child of the manager and gets its sprite name by reflection.
                foreach (var (item, name) in new[] { (girl, "girl"), (boy, "boy") })
                {
                    item.transform.SetParent(manager.transform, false);
                    UnityHost.SetField(item, "spritename", name);
                }
            });
            bool done = false;
            // Init returns a Coroutine; Wait yields on it and then sets done, so RunUntil sees
            // when the whole init has finished.
            CoroutineCommon.Start(Wait(manager.Init()));
            Assert.True(UnityHost.RunUntil(() => done, 5f));
            Assert.Equal("girl", girl.GetSprite.name);
            Assert.Equal("boy", boy.ui2d.sprite2D.name);
            var load = ABDataManager.LoadAsset<Sprite>("girl");
            // Same instance: LoadAsset hands back the sprite already given to girl, not a second
            // copy.
            Assert.Same(girl.GetSprite, load.GetAsset<Sprite>());
            UnityEngine.Object.Destroy(manager.gameObject);
            // The destroy takes effect on the step, and the manager's teardown leaves chars no
            // longer among the loaded bundles.
            UnityHost.Step();
            Assert.DoesNotContain("chars", AssetBundleManager.LoadedBundles);

            System.Collections.IEnumerator Wait(Coroutine c)
            {
                yield return c;
                done = true;
            }
        }
    }
}
