/*
 * Title screen controller. Awake marks the home transition on BlackBord and shows the cleared
 * badge from the saved stage7_clear flag. Start loads the SoundControl scene additively and sets
 * up ads. On the first arrival it fades and sets transit_severcheck; on later arrivals it waits
 * for an optional ad package and the camera fade before showing the title. The scene buttons share
 * the istap flag and the CameraFade.IsActive guard, so only one transition starts, and IOnButton
 * performs it. The IAP region toggles dialog parts in response to results reported back from
 * iapsystem.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using UnityEngine.SceneManagement;
using UI;

public class Home : MonoBehaviour
{
    [SerializeField]
    private ActPackage actpackage;
    [SerializeField]
    private AdEscapeBanner escape;
    // ダイアログ
    [SerializeField]
    private GameObject dialog;
    [SerializeField]
    private Animator title;
    [SerializeField]
    private Animator bloom_anima;
    [SerializeField]
    private BloomOptimized bloom;
    [SerializeField]
    private GameObject cleared;
    private bool iscleared;
    private bool istap;

    private void Awake()
    {
        // シーンの変遷で使用
        BlackBord.SetBool("transit_home", true);
        // Stored as an int, and only the value 1 counts as cleared. A missing key reads 0.
        iscleared = PlayerPrefs.GetInt("stage7_clear") == 1;
        cleared.SetActive(iscleared);
    }

    private IEnumerator Start()
    {
        // The fade camera is activated only while transit_severcheck is still unset. The else
        // branch further down sets that flag after its fade-out.
        if (!BlackBord.GetBool("transit_severcheck"))
        {
            CameraFade.SetCameraActive(true);
        }

        //　BGMオブジェクト固定のため、先にSoundControlのロードをおこなう
        yield return SceneMerge.AddLoadSceneAsync("SoundControl");
        var svcon = SceneMerge.GetSceneRootObject<SoundControl>("SoundControl");
        // If the loaded scene has no SoundControl root object, the scene is unloaded again.
        if (svcon == null)
            yield return SceneMerge.UnloadSceneAsync("SoundControl");

        GameInit();
        // 広告非表示ではない してて、広告データ取得できていたら
        if (!IAPExtention.GetRemoveAdsFlug())
        {
            escape.Init();
        }

        // packageが無しでも、backinterstitialが有れば表示する
        if (AdInterstitial.Instance != null && !IAPExtention.GetRemoveAdsFlug())
        {
            AdInterstitial.Instance.Init();
        }

        #region REF:Transit

        #region ADPackage

        // Later arrivals. With ads, it waits for the package only when EnableDisplay allows one,
        // then unlocks the fade and waits for it to finish before showing the package.
        // OnActPackageClose shows the banner and title when the package hides.
        if (BlackBord.GetBool("transit_severcheck"))
        {
            if (AdUtility.IsAd)
            {
                var ispackage = false;
                actpackage.OnHide += OnActPackageClose;
                actpackage.OnLoaded += (success, message) =>
                {
                    // Set on any load result, success or failure, so the wait below ends either
                    // way. Start does not continue to the title music until OnLoaded has fired.
                    ispackage = true;
                };
                if (actpackage.EnableDisplay())
                {
                    actpackage.Load();
                    yield return new WaitWhile(() => !ispackage);
                }
                // フェードの停止解除
                CameraFade.IsFadeLock = false;
                yield return new WaitWhile(() => CameraFade.IsActive);
                actpackage.Show();
            }
            else
            {
                // フェードの停止解除
                CameraFade.IsFadeLock = false;
                yield return new WaitWhile(() => CameraFade.IsActive);
                // AD package
                AdShow();
            }
        }
        else
        {
            // First arrival in the session: fade out, then record the flag so that later returns
            // take the branch above.
            yield return CameraFade.Start(CameraFade.Mode.Out, Constans.FadeInterval);

            BlackBord.SetBool("transit_severcheck", true);
            // AD package
            AdShow();
        }

        #endregion

        #endregion

        AudioController.PlayMusic("title");
    }

    private void AdShow()
    {
        // The banner needs ads on, the session flag set and ads not removed by purchase. The title
        // animation plays in every case.
        if (AdUtility.IsAd && BlackBord.GetBool("transit_severcheck") && !IAPExtention.GetRemoveAdsFlug())
        {
            escape.Show();
        }
        title.Play("show");
    }

    private void OnActPackageClose()
    {
        AudioController.Play("btn_close");
        if (AdUtility.IsAd && BlackBord.GetBool("transit_severcheck") && !IAPExtention.GetRemoveAdsFlug())
        {
            escape.Show();
        }
        title.Play("show");
    }

    public void OnGameStart()
    {
        if (CameraFade.IsActive || istap)
            return;
        istap = true;
        // A missing key reads 0, so the very first start goes straight to Stage01 and stores 1.
        // Later starts open stage select.
        if (PlayerPrefs.GetInt("gameplay") == 0)
        {
            PlayerPrefs.SetInt("gameplay", 1);
            StartCoroutine(IOnButton("Stage01", true));
        }
        else
        {
            StartCoroutine(IOnButton("Select", true));
        }
    }

    /// <summary>
    /// Unlike the other buttons, this skips the fade and istap check but still sets istap to block
    /// further taps.
    /// </summary>
    public void OnDialogYes()
    {
        if (dialog != null) dialog.SetActive(false);
        istap = true;
        
        StartCoroutine(IOnButton("Stage01", true));
    }

    public void OnDialogNo()
    {
        if (dialog != null) dialog.SetActive(false);
        istap = true;
        // The character switch happens before the transition, so Stage01 loads with the changed
        // character.
        CharaSwitch.Change();
        StartCoroutine(IOnButton("Stage01", true));
    }

    public void OnStageSelect()
    {
        if (CameraFade.IsActive || istap)
            return;
        istap = true;
        StartCoroutine(IOnButton("Select", false));
    }
    
    /// <summary>
    /// その他の脱出ゲーム
    /// </summary>
    public void OnOtherEscape()
    {
        // Only set here within this class.
        isotherescape = true;
        var url = "https://escape-games.example/other";
        Application.OpenURL(url);
    }

    /// <summary>
    /// Hides the banner when ads apply and plays two sounds. It locks the fade before the scene
    /// transition, and Start unlocks it on a later return to this screen.
    /// </summary>
    private IEnumerator IOnButton(string scenename, bool isstart = false)
    {
        if (AdUtility.IsAd && !IAPExtention.GetRemoveAdsFlug())
        {
            escape.Hide();
        }
        AudioController.Play("get");
        AudioController.Play(isstart ? "btn_start_next" : "btn");
        CameraFade.IsFadeLock = true;
        yield return CameraFade.Trans(Constans.FadeInterval, scenename);
    }

    /// <summary>
    /// Guarded like the other buttons but does not set istap, so other buttons still work after a
    /// mail is sent. The subject joins platform, version and title text and is then URL-escaped for
    /// the mailto link.
    /// </summary>
    public void OnMail()
    {
        if (CameraFade.IsActive || istap)
            return;
        AudioController.Play("btn");
        string mail = "support@game-maker.example";
        var body = PublicMethod.StringBuild("android", " ", "1.0.0", " ", "さくらまつり", "：不具合報告");
        body = PublicMethod.StringBuild(PublicMethod.MyEscapeURL(body));
        string mailto = PublicMethod.StringBuild("mailto:", mail, "?subject=", body);
        Application.OpenURL(mailto);
    }

    /// <summary>
    /// Has no guard, so repeated calls start repeated transitions.
    /// </summary>
    public void OnContinue()
    {
        StartCoroutine(IOnButton("Stage01"));
    }

    public void OpenPolicy()
    {
        if (CameraFade.IsActive || istap)
            return;
        AudioController.Play("btn");
        Application.OpenURL("https://game-maker.example/api/template/escape/privacypolicy.html");
    }

    #region Init

    /// <summary>
    /// Once ads are removed, the Android restore button is hidden.
    /// </summary>
    private void GameInit()
    {
        if (IAPExtention.GetRemoveAdsFlug())
        {
            IsIAPRestore = false;
        }
    }
    #endregion

    #region サーバーチェック
    private ServerCheck server_check;
    private bool isotherescape;
    #endregion

    #region Is_Bloom_Adim
    /// <summary>
    /// Animation event. Turning off the Animator lets the fixed bloom values set here persist.
    /// </summary>
    public void BloomAnimaFinish()
    {
        bloom_anima.enabled = false;
        bloom.threshold = 0.1f;
        bloom.intensity = 0.6f;
        title.Play("show");
    }
    #endregion

    #region Title_Anima_Finish
    public void TitleAnimaFinish()
    {
        if (iscleared)
        {
            // Plays on Animator layer 1, so it runs alongside the base layer instead of replacing
            // it.
            title.Play("rainbow", 1);
        }
    }
    #endregion

    #region SoundControl

    public void OnSoundControl()
    {
        if (Singleton<SoundControl>.Instance)
        {
            Singleton<SoundControl>.Instance.Show();
        }
    }
    #endregion

    #region IAP
    [SerializeField]
    private IAPSystem iapsystem;

    [SerializeField]
    private Canvas iapdialog;
    [SerializeField]
    private Text iapinfo;
    [SerializeField]
    private GameObject iapdialog_frame;
    [SerializeField]
    private GameObject iapdialog_btn;
    [SerializeField]
    private GameObject iapdialog_closebtn;
    [SerializeField]
    private GameObject iaprestore_and;
    [SerializeField]
    private GameObject iaprestore_ios;
    [SerializeField]
    private GameObject iap_succes;

    /// <summary>
    /// Maps only to the Android restore object; the iOS object is not touched here.
    /// </summary>
    public bool IsIAPRestore
    {
        get
        {
            return iaprestore_and.activeSelf;
        }
        set
        {
            iaprestore_and.SetActive(value);
        }
    }

    public bool IsIAPDialog
    {
        get
        {
            return iapdialog.enabled;
        }
        set
        {
            iapdialog.enabled = value;
        }
    }

    /// <summary>
    /// This and IsIAPDialogCloseBtn share iapdialog_frame, so setting either one to false hides the
    /// frame even while the other's button is still shown.
    /// </summary>
    public bool IsIAPDialogBtn
    {
        get
        {
            return iapdialog_btn.activeSelf;
        }
        set
        {
            iapdialog_btn.SetActive(value);
            iapdialog_frame.SetActive(value);
        }
    }

    public bool IsIAPDialogCloseBtn
    {
        get
        {
            return iapdialog_closebtn.activeSelf;
        }
        set
        {
            iapdialog_closebtn.SetActive(value);
            iapdialog_frame.SetActive(value);
        }
    }
    public void PurchaseSucces()
    {
        IsIAPRestore = false;
        iapinfo.gameObject.SetActive(false);
        IsIAPDialogCloseBtn = true;
        iap_succes.SetActive(true);
    }

    public void PurchaseFaild()
    {
        IAPErrorDialog("購入処理中にエラーが\n発生しました。\n\n通信環境のいいところで\nもう一度お試しください。");
    }

    public void ReceiptFaild()
    {
        IAPErrorDialog("購入処理中にエラーが\n発生しました。\n\nアプリを再起動し、\n復元ボタンからお試しください。");
    }

    public void PurchaseNone()
    {
        IsIAPDialogCloseBtn = true;
        iapinfo.text = "購入情報がありません。";
    }

    private void IAPErrorDialog(string text)
    {
        IsIAPDialogBtn = true;
        iapinfo.text = text;
    }

    public void OnPurchaseCancel()
    {
        IsIAPDialog = false;
    }

    /// <summary>
    /// Hides the buttons, then retries according to the stored state: a receipt error repeats the
    /// receipt check, and a failed purchase buys again. Any other state does nothing.
    /// </summary>
    public void OnPurchseRetry()
    {
        IsIAPDialogBtn = false;
        if(IAPExtention.IsState("remove_ads", "receipt_error"))
        {
            iapsystem.ReceiptCheckRetry();
        }else if(IAPExtention.IsState("remove_ads", "faild"))
        {
            iapsystem.Purchase("remove_ads");
        }
    }

    /// <summary>
    /// Opens the dialog with no buttons. One of the result handlers above must later show a button,
    /// otherwise the dialog cannot be closed.
    /// </summary>
    public void OnReStore()
    {
        IsIAPDialogBtn = false;
        IsIAPDialogCloseBtn = false;
        IsIAPDialog = true;
        iapsystem.ReceiptCheckRetry();
    }
    #endregion
}
