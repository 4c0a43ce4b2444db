/*
 * Sets up the game's asset bundle source on a web server and initializes AssetBundleManager in a
 * coroutine. When the update check allows it, the coroutine marks loading as finished, and in
 * either case it closes the download progress bar. Only one instance survives and persists across
 * scenes. Static calls go to that instance, and asset and tag lookups are handed to the serialized
 * AssetBundleData.
 */
using UnityEngine;
using AssetBundles;
namespace GameExtention
{

	public class AssetBundleUtility : Singleton<AssetBundleUtility>
	{

		public static bool IsLoaded { get; private set; }

		[SerializeField]
		private DLProgressBar dlprogressbar;

		[SerializeField]
		private AssetBundleData data;

		private void Awake()
		{
			// Only the instance that passes CheckInstance is renamed and kept across scene loads.
			if (CheckInstance())
			{
				gameObject.name = "AssetBundleUtility";
				DontDestroyOnLoad(gameObject);
			}
		}

		public static Coroutine AysncLoad()
		{
			return Instance._Init();
		}

		public static Object GetAsset(string assettag)
		{
			return Instance._GetAsset(assettag);

		}
		public static string GetAssetBundleTag(string filename)
		{
			return Instance._GetAssetBundleTag(filename);
		}

		private Coroutine _Init()
		{
			return StartCoroutine(IInit());
		}

		private System.Collections.IEnumerator IInit()
		{
			// A repeat call after a finished load exits at once, so the returned coroutine
			// completes without contacting the server again.
			if (IsLoaded)
			{
				Debug.Log("アセットバンドルの読み込みは既に終了しています。");
				yield break;
			}

			var bundleurl = PublicMethod.StringBuild(System.Environment.GetEnvironmentVariable("ASSET_BUNDLE_URL") ?? "https://assets.example/", "sakurafestival", "/import/AssetBundles/");
			AssetBundleManager.SetSourceAssetBundleURL(bundleurl);
			var request = AssetBundleManager.Initialize();

			yield return request;

			///アセットバンドルの更新チェック
			if (request != null)
			{
				// When Update returns false, ILoadAsset sets IsLoaded. Otherwise only the progress
				// bar is closed, and IsLoaded keeps its previous value.
				if (!request.Update())
				{
					yield return StartCoroutine(ILoadAsset());
				}
				else
				{
					if (dlprogressbar != null)
					{
						yield return dlprogressbar.ProgressEnd();
					}

				}
			}

			yield return null;
		}

		private string _GetAssetBundleTag(string filename)
		{
			return data.GetAssetBundleTag(filename);
		}
		private Object _GetAsset(string assettag)
		{
			return data.GetAsset(assettag);
		}

		private System.Collections.IEnumerator ILoadAsset()
		{
			if (dlprogressbar != null)
			{
				dlprogressbar.IsActive = true;
			}

			IsLoaded = true;

			if (dlprogressbar != null)
			{
				yield return dlprogressbar.ProgressEnd();
			}
		}





	}
}
