using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts on a fresh engine with its own persistent folder, and the game's static state cleared.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string Dir;

        protected EngineTest()
        {
            Dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Dir, "persistent"));
            Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", Path.Combine(Dir, "streaming"));
            UnityHost.Reset();
            AudioController.Clear();
            Session.AllDelete();
            ClearStatic(typeof(BlackBord), "flags");
            ClearStatic(typeof(IAPExtention), "states");
            IAPExtention.paid = false;
            AdManager.History.Clear();
            AdInterstitial.IsExclusion = false;
            AdUtility.IsAd = true;
            // The settings asset is kept once loaded, and a reward-movie listener of an earlier hint screen would
            // answer this test's movie: drop both.
            typeof(Act.ActDataUtility).GetField("asset", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            typeof(AdInterstitial).GetField("OnMovieEvent", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            foreach (var p in new[] { "IsActive", "IsFadeLock", "IsFadeIn" })
                typeof(CameraFade).GetProperty(p).SetValue(null, false);
        }

        protected static T Make<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            go.transform.parent = parent;
            return go.AddComponent<T>();
        }

        static void ClearStatic(Type type, string field)
            => ((IDictionary)type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();

        public virtual void Dispose()
        {
            UnityHost.Reset();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
