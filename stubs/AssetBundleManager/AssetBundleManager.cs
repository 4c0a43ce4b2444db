// Stand-in for the AssetBundleManager sample's AssetBundleManager, Utility and load operations: bundles read from a folder or over HTTP.
// Bundle format of this stand-in, under the base location (Application.streamingAssetsPath + the path given to
// SetSourceAssetBundleDirectory, or the URL given to SetSourceAssetBundleURL + the platform name + "/"):
//   <base><platform name>  the manifest: a text file naming one bundle a line;
//   <base><bundle name>    a bundle: a text file naming one asset a line.
// An asset loaded as a Sprite is a blank 1 x 1 Sprite of its name (Sprite.Create), the same one until its bundle is unloaded.
// Files are read on a background task; an operation's first look at IsDone waits for it (up to 30 s), as WWW does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace AssetBundles
{
    public static class Utility
    {
        // The game runs on Android devices.
        public static string GetPlatformName() => "Android";
    }

    // Yielded, it waits until done; Update() is true while it is still loading.
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        readonly Task<string> load;
        bool reported;

        protected AssetBundleLoadOperation(Task<string> load) { this.load = load; }

        public object Current => null;
        public bool MoveNext() => !IsDone();
        public void Reset() { }
        public bool Update() => !IsDone();

        public bool IsDone()
        {
            if (!AssetBundleManager.Finished(load)) return false;
            if (!load.IsCompletedSuccessfully && !reported)
            {
                reported = true;
                Debug.LogError("AssetBundle: " + load.Exception?.GetBaseException().Message);
            }
            return true;
        }

        // The lines of the file, none when it failed.
        protected string[] Lines => IsDone() && load.IsCompletedSuccessfully ? AssetBundleManager.Lines(load.Result) : new string[0];
    }

    public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
    {
        internal AssetBundleLoadManifestOperation(Task<string> load) : base(load) { }

        internal string[] Bundles => Lines;
    }

    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        readonly string bundleName, assetName;
        readonly Type type;

        internal AssetBundleLoadAssetOperation(string bundleName, string assetName, Type type, Task<string> load) : base(load)
        {
            this.bundleName = bundleName;
            this.assetName = assetName;
            this.type = type;
        }

        // Null until loaded, and when the bundle does not hold the asset as a Sprite.
        public T GetAsset<T>() where T : UnityEngine.Object
        {
            if (Array.IndexOf(Lines, assetName) < 0 || !typeof(T).IsAssignableFrom(typeof(Sprite)) || !type.IsAssignableFrom(typeof(Sprite)))
                return null;
            return (T)(UnityEngine.Object)AssetBundleManager.SpriteOf(bundleName, assetName);
        }
    }

    public static class AssetBundleManager
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly Dictionary<string, Task<string>> bundles = new Dictionary<string, Task<string>>();
        static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        static string baseLocation = "";
        static AssetBundleLoadManifestOperation manifest;

        // The bundles loaded and not unloaded (for the host and tests).
        public static ICollection<string> LoadedBundles => bundles.Keys;

        public static void SetSourceAssetBundleDirectory(string relativePath) => baseLocation = Application.streamingAssetsPath + relativePath;

        public static void SetSourceAssetBundleURL(string absolutePath) => baseLocation = absolutePath + Utility.GetPlatformName() + "/";

        public static AssetBundleLoadManifestOperation Initialize()
        {
            bundles.Clear();
            sprites.Clear();
            return manifest = new AssetBundleLoadManifestOperation(Read(Utility.GetPlatformName()));
        }

        // A bundle the manifest does not name fails to load.
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            if (!bundles.TryGetValue(assetBundleName, out var load))
            {
                load = manifest != null && Array.IndexOf(manifest.Bundles, assetBundleName) >= 0 ? Read(assetBundleName)
                    : Task.FromException<string>(new InvalidOperationException("the manifest names no bundle '" + assetBundleName + "'"));
                bundles[assetBundleName] = load;
            }
            return new AssetBundleLoadAssetOperation(assetBundleName, assetName, type, load);
        }

        public static void UnloadAssetBundle(string assetBundleName)
        {
            bundles.Remove(assetBundleName);
            foreach (var key in new List<string>(sprites.Keys))
                if (key.StartsWith(assetBundleName + "/")) sprites.Remove(key);
        }

        static Task<string> Read(string name)
        {
            string location = baseLocation + name;
            if (location.StartsWith("http://") || location.StartsWith("https://")) return client.GetStringAsync(location);
            return Task.Run(() => File.ReadAllText(location));
        }

        internal static bool Finished(Task task)
        {
            try { task.Wait(TimeSpan.FromSeconds(30)); }
            catch (AggregateException) { }
            return task.IsCompleted;
        }

        internal static string[] Lines(string text) => text.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        internal static Sprite SpriteOf(string bundleName, string assetName)
        {
            string key = bundleName + "/" + assetName;
            if (!sprites.TryGetValue(key, out var sprite)) sprites[key] = sprite = Sprite.Create(assetName);
            return sprite;
        }
    }
}
