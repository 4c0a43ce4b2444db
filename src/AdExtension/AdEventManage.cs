/*
 * Defines the shared names for ad handling. It lists which network serves rewarded videos,
 * interstitials, banners and rectangle ads, and the states a rewarded video or banner reports. The
 * callback delegates carry those states together with the network name as a string. A flag set
 * gives the banner positions.
 */
using System;
using AdDataExtension;
using AdExtension;
using GameExtention;
using UnityEngine;

namespace AdExtension
{
    /// <summary>
    /// リワード動画タイプ
    /// </summary>
    public enum AdMovieType
    {
        /// <summary>
        /// None is 0, so an AdMovieType left at its default means no network.
        /// </summary>
        None,
        Imobile,
        Maio,
        UnityAds,
        Adfurikun,
        Vungle,
        Nend,
        ImobileAdx
    }

    /// <summary>
    /// リワード動画成功コールバック用enum
    /// </summary>
    public enum MovieState
    {
        /// <summary>
        /// 広告未読み込み
        /// </summary>
        NOT_LOAD,

        /// <summary>
        /// リワード：読み込み完了
        /// </summary>
        LOAD_COMPLETE,

        /// <summary>
        /// リワード：動画再生開始
        /// </summary>
        PLAY,

        /// <summary>
        /// リワード：広告の再生が終了したのをトリガーにしましょう！
        /// </summary>
        FINISH,

        /// <summary>
        /// スキップ：動画スキップ
        /// </summary>
        SKIP,

        /// <summary>
        /// エラ：動画エラー
        /// </summary>
        FAILD,

        /// <summary>
        /// SKIPを押して広告がスキップされた時、または、戻るボタンで広告の再生が終了された時にコールバックしています。
        /// </summary>
        CLOSE,

        /// <summary>
        /// どの広告でもあるわけではない。そういう可能性があるので、ログ用。
        /// </summary>
        LOG
    };

    /// <summary>
    /// リワード動画コールバック呼び出し用イベント登録用
    /// </summary>
    /// <param name="state"></param>
    public delegate void MovieEvent(string movietype, MovieState state, object log);

    /// <summary>
    /// インタースティシャル動画タイプ
    /// </summary>
    public enum AdInsteType
    {
        /// <summary>
        /// These values follow declaration order. Inserting a name renumbers every entry after it,
        /// which changes any of these stored as an integer.
        /// </summary>
        None,
        Nend,
        Imobile,
        ImobileText,
        GoodAd,
        Zucks,
        UnityAds,
        Five,
        Admob,
        ImobileBig,
        NendFull,
        Fluct,
        ImobileAdx,
        NendInsteMovie,
        Maio
    }

    /// <summary>
    /// インステのコールを呼び出すタイミング
    /// </summary>
    public enum AdInsteShowTiming
    {
        /// <summary>
        /// バックグラウンドになるタイミングで呼ぶのに使います。
        /// </summary>
        BACKGROUND,
        /// <summary>
        /// インステの読み込みは、準備開始するタイミングどこかで呼ぶといい。Showで！
        /// </summary>
        SELECT
    }

    /// <summary>
    /// バナータイプ
    /// </summary>
    public enum AdBannerType
    {
        None,
        Nend,
        Imobile,
        Zucks, 
        WebView,
        Admob,
        Fluct,
        ImobileAdx
    }

    /// <summary>
    /// バナーの押下状態
    /// </summary>
    public enum BannerState
    {
        /// <summary>
        /// バナー読み込み成功
        /// </summary>
        LOAD_COMPLETE,
        /// <summary>
        /// バナー読み込み失敗
        /// </summary>
        FAILD,
        /// <summary>
        /// バナークリック
        /// </summary>
        CLICK,
        /// <summary>
        /// バナークリックして戻ってきたとき
        /// </summary>
        BACKED,
        /// <summary>
        /// バナー閉じる
        /// </summary>
        CLOSE
    };

    /// <summary>
    /// バナー成功コールバック用enum
    /// </summary>
    public delegate void BannerEvent(string bannertype, BannerState state);

    /// <summary>
    /// バナー設置位置（Flag指定可能）
    /// </summary>
    [Flags]
    public enum AdBannerPoint
    {
        /// <summary>
        /// NONE is 0, so masking any flag against it gives 0.
        /// </summary>
        NONE = 0,
        TOP = 1,
        BOTTOM = 2,
        /// <summary>
        /// UP_BOTTOM is a separate bit and is not part of ALL.
        /// </summary>
        UP_BOTTOM = 4,
        /// <summary>
        /// ALL is TOP | BOTTOM, which is 3. (point &amp; AdBannerPoint.TOP) != 0 is true for both
        /// TOP and ALL.
        /// </summary>
        ALL = AdBannerPoint.TOP | AdBannerPoint.BOTTOM,
    }

    /// <summary>
    /// 枠型
    /// </summary>
    public enum AdRectangleType
    {
        /// <summary>
        /// None is 0 here as in the other type enums, so a default value means no rectangle ad.
        /// </summary>
        None,
        Nend,
        WebView,
        Imobile,
        Zucks,
        Admob,
        Five,
        Fluct,
        ADX
    }
}
