/*
 * Loads sprites out of asset bundles for child display components and keeps track of every bundle
 * it touched, so that all of them are unloaded when the object is destroyed. Init optionally
 * collects ABDataToSprite components under this transform and then starts IInit. IInit points the
 * bundle manager at a per-platform folder and waits for the manifest. Only after that does
 * ILoadAsset resolve, load and assign one sprite per collected target. The static
 * GetAssetBundleName and LoadAsset go through the singleton instance, and LoadAsset also records
 * its bundle tag for unloading.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using AssetBundles;

namespace ABData
{
    public class ABDataManager : Singleton<ABDataManager>
    {
        /// <summary>
        /// Maps asset names to bundle tags. When it is unassigned, ILoadAsset stops at once.
        /// </summary>
        [SerializeField]
        private GameExtention.AssetBundleData data;

        /// <summary>
        /// Load targets, filled in list order by ILoadAsset. Only Init(true) adds to this list, and
        /// it appends on each such call.
        /// </summary>
        private List<ABDataToSprite> sprites = new List<ABDataToSprite>();

        /// <summary>
        /// Bundle tags loaded through this manager. The Contains checks keep each tag in the list
        /// only once.
        /// </summary>
        private readonly List<string> usedabs = new List<string>();
        
        private static string EDITOR_PATH = string.Empty;

        /// <summary>
        /// Unloads each recorded bundle once. Bundles loaded without going through this class are
        /// left alone.
        /// </summary>
        private void OnDestroy ()
        {
            for(var i = 0; i < usedabs.Count; i++)
                AssetBundleManager.UnloadAssetBundle(usedabs[i]);
        }

        /// <summary>
        /// 外部,クラスで使う場合は、コルーチンの管理してくんな
        /// </summary>
        public Coroutine Init(bool isfind)
        {
            // Passing true to GetAllChildren collects the ABDataToSprite components below this
            // transform. With false, loading runs only for targets already in the list.
            if(isfind)
            {
                var children = this.transform.GetAllChildren<ABDataToSprite>(true);
                children.ForEach((child) => 
                {
                    sprites.Add(child);
                });
            }

            // The coroutine is returned so a caller can yield on it until every sprite has been
            // assigned.
            return this.StartCoroutine(IInit());
        }

        public Coroutine Init()
        {
            return Init(true);
        }
        

        private IEnumerator IInit ()
        {
            // The source folder is the platform name wrapped in /AssetBundles/ and a trailing
            // slash.
            string path = PublicMethod.StringBuild("/AssetBundles/",Utility.GetPlatformName(),"/");
            Debug.Log ("path--------------->" + path);

            AssetBundleManager.SetSourceAssetBundleDirectory (path);
            AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();
            yield return request;
            // Sprites are loaded only when a manifest request exists and its Update call returns
            // false.
            if(request != null && !request.Update())
            {
                yield return this.StartCoroutine(ILoadAsset());
            }
            yield return null;
        }

        private IEnumerator ILoadAsset ()
        {
            if(this.data == null) yield break;

            for(int i = 0; i < sprites.Count; i++)
            {
                // SpriteName falls back to "Dummy" when empty, so an unnamed target still performs
                // a lookup.
                string abtag = this.data.GetAssetBundleTag(sprites[i].SpriteName);

                var request = AssetBundleManager.LoadAssetAsync(abtag, sprites[i].SpriteName, typeof(Sprite));
                // A failed request logs a warning and skips only this target. Its tag is not
                // recorded.
                if (request == null)
                {
                    Debug.LogWarning("アセットバンドルタグ["+abtag+"]/ファイル名["+sprites[i].SpriteName+"]が読み込めませんでした！");

                    continue;
                }
                // Waiting here ensures the asset is ready before GetAsset reads it.
                yield return StartCoroutine(request);

                if(!usedabs.Contains(abtag))
                    usedabs.Add(abtag);
                    
                var sprite = request.GetAsset<UnityEngine.Sprite>();
                sprites[i].Set(sprite);
            }

            yield return null;
        }



        /// <summary>
        /// manifestのタグをもってくるよ
        /// </summary>
        public static string GetAssetBundleName(string assetname)
        {
            // Needs the singleton instance to exist and its data field to be assigned.
            return Singleton<ABDataManager>.Instance._GetAssetBundleName(assetname);
        }

        private string _GetAssetBundleName(string assetname)
        {
            return this.data.GetAssetBundleTag(assetname);
        }
        
        /// <summary>
        /// ファイル名(アセットバンドル名)から、Loadしてくる。今ここでダウンロードしている
        /// </summary>
        public static AssetBundleLoadAssetOperation LoadAsset<T> (string assetname) where T : UnityEngine.Object
        {
            return Singleton<ABDataManager>.Instance._LoadAsset<T>(assetname);
        }
        
        /// <summary>
        /// Returns the operation without waiting on it, so the caller must yield on it before
        /// reading the asset. The tag is recorded even when LoadAssetAsync returns null.
        /// </summary>
        private AssetBundleLoadAssetOperation _LoadAsset<T>(string assetname)
        {
            string abtag = this._GetAssetBundleName(assetname);
            var loadassetobj = AssetBundleManager.LoadAssetAsync(abtag, assetname, typeof(T));

            if(!usedabs.Contains(abtag))
                usedabs.Add(abtag);

            return loadassetobj;
        }
    } 
}
