/*
 * Declares ad settings types: an editor hook that clears every ad code, an off/on switch, banner
 * anchor positions and the supported banner sizes.
 */
using Act.Extensions;
using UnityEngine;

namespace AdDataExtension
{
    //インターフェース
    public interface IAdData
    {
        ///Adコードを全部0にする
        void Editor_AdCodeAllDelete();
    }


    public enum SwitchType
    {
        /// <summary>
        /// OFF is 0, so a SwitchType left at its default reads as OFF.
        /// </summary>
        OFF,
        ON
    }

    /// <summary>
    /// バナーをセットする位置
    /// </summary>
    public enum BannerPoint
    {
        TOP_CENTER,
        TOP_CENTER_HALF,
        MIDDLE_CENTER,
        BOTTOM_CENTER_HALF,
        BOTTOM_CENTER
    }

    /// <summary>
    /// バナーのサイズの種類
    /// </summary>
    public enum BannerSize
    {
        /// <summary>
        /// 320x50
        /// </summary>
        SIZE_320x50,
        /// <summary>
        /// 320x100
        /// </summary>
        SIZE_320x100,
        /// <summary>
        /// 300x100
        /// </summary>
        SIZE_300x100,
        /// <summary>
        /// 300x250
        /// </summary>
        SIZE_300x250
    }
}
