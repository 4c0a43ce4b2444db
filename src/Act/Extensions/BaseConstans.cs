/*
 * Holds the settings asset path and the enums for data type, target device and load switch.
 */
using UnityEngine;

namespace Act.Extensions
{
    /// <summary>
    /// Act extension constans.
    /// </summary>
    public static class ActConstans
    {
        /// <summary>
        /// 設定データ用
        /// </summary>
        public const string SETTING_PATH = "Assets/Resources/Data/ActDataAsset.asset";
    }

    /// <summary>
    /// DBに使われるタイプ
    /// </summary>
    /// 
    public enum DATA_TYPE
    {
        APPLI = 0,
        GAME = 1
    }

    /// <summary>
    /// 端末情報用
    /// </summary>
    public enum DEVICE_TYPE
    {
        /// 全部
        ALL = 0,
        /// AOS
        ANDROID = 1,
        /// iOS
        IOS = 2
    }
    /// <summary>
    /// ロードタイプ
    /// </summary>
    public enum LOAD_TYPE
    {
        /// <summary>
        /// ON is 0 and OFF is 1 here, the reverse of SwitchType, so a zero value means ON.
        /// </summary>
        ON = 0,
        OFF = 1
    }

}
