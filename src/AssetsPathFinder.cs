/*
 * On start, checks that StreamingAssets holds an AssetBundles folder, a subfolder named by
 * Utility.GetPlatformName, and a file of that same name inside it. It logs a line for each one
 * found; missing items produce no log.
 */
using UnityEngine;

using AssetBundles;
using System.IO;

public class AssetsPathFinder : MonoBehaviour
{
    void Start()
    {
        var requestFolder = Application.streamingAssetsPath;//読み込み時の基準フォルダ
        var requestAssetBundlePath = requestFolder + "/AssetBundles/";//通常のassetbundle
        var requestSceneBundlePath = requestAssetBundlePath + Utility.GetPlatformName() +"/";//通常のassetbundle
        var requestManifestPath = requestSceneBundlePath + Utility.GetPlatformName();//通常のassetbundle

        if( Directory.Exists( requestAssetBundlePath ) )
        {
            Debug.Log( "assetsbundle--------->OK" );
        }
        if( Directory.Exists( requestSceneBundlePath ) )
        {
            Debug.Log( "os------------------->OK" );
        }
        if( File.Exists( requestManifestPath ) )
        {
            Debug.Log( "setting-------------->OK" );
        }
    }
}
