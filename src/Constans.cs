/*
 * Holds app-wide build and server settings: bundle identity, version strings, a platform selector
 * and per-platform app ids. It also holds the base hosts and the relative endpoint paths used with
 * them.
 */
using UnityEngine;

public static class Constans {
    public const string バンドル名 = "com.example.sakurafestival";
    public const string アプリ名 = "さくらまつり"; // アプリ名
    public const string バンドルバージョン = "1.0.0";//BundleVersion と同じにする
    public const string バージョン = "100"; // バージョン（システム用）

    //ビルドセッティング・定数
    public const string OS = "android";// : AOS「android」/ iOS「ios」
    public const string AppBundle = "sakurafestival"; // ViewBundleName

    public const string and_aid = "10228"; // サーバー設定（アプリ情報） : AOS
    public const string ios_aid = "20216"; // サーバー設定（アプリ情報） : iOS

    /// <summary>
    /// baseurl ends in a slash and the relative paths below start without one, so plain joining
    /// gives a full address. InstallCheck and PolicyURL already hold full addresses and need no
    /// host added.
    /// </summary>
    public const string baseurl = @"https://app-portal.example/";
    public const string subbaseurl = @"http://icon-host.example/";

    // ドメイン以下を指定する。
    public const string ActPackageURL = @"api/escape/actpackage.php"; // パッケージ類チェック用
    public const string ShareURL = @"share/str.php"; // シェアー用
    public const string LoadXML_a_URL = @"init_and.php"; // 起動時レポート用（AOS）
    public const string LoadXML_i_URL = @"init_ios.php"; // 起動時レポート用（iOS）
    public const string RegistryURL = @"api/escape/appli_log.php"; // アプリ起動登録用
    public const string InstallCheck = @"https://app-portal.example/api/escape/installcheck.php"; // インストール確認用
    public const string EscapeBannerURL = @"api/escape/escape_icon.php"; // アイコン画像取得用
    public const float FadeInterval = 0.5f;
    
    public const string PolicyURL = @"https://app-portal.example/api/template/escape/privacypolicy.html"; // プライバシーポリシー画面の表示

}
