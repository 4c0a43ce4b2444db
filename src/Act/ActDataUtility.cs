/*
 * Loads the settings asset from Resources once and hands it out.
 */
using UnityEngine;

namespace Act
{
    public static class ActDataUtility
    {
        private static ActDataAsset asset;

        public static ActDataAsset GetAssetData
        {
            get
            {
                if (asset == null)
                {
                    asset = Resources.Load<ActDataAsset>("Data/ActDataAsset");
                }
                return asset;
            }
        }
    }
}
