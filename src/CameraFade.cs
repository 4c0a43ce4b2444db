/*
 * Covers the screen with a full-screen fade image on a canvas, fading it in, out, or in and then
 * out, and can change scene or run a caller's coroutine while the screen is covered. The static
 * Start and Trans overloads forward to the singleton instance, which starts one of three IFade
 * coroutines. Each coroutine sets the material colour, enables the canvas and animates Alpha
 * against real time; when it finishes it hides the canvas and restores the initial colour and the
 * default sprite. Every Alpha write goes through UpdateMaskCutout into the material, and
 * IUpdateMaskCutout repeats that each frame while the screen is covered, until ismaskupdate is
 * cleared. Static flags share state with callers: IsFadeLock holds a transition at full cover
 * until it is released, and IsLoadingTextShow controls the typed loading label during the covered
 * phase.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class CameraFade : Singleton<CameraFade>
{
    /// <summary>
    /// フェードインかフェードアウトか
    /// </summary>
    public enum Mode { In, Out }

    /// <summary>
    /// ロードの表示可否
    /// </summary>
    public enum LoadingTextShow { OFF, ON }

    /// <summary>
    /// Canvas whose enabled flag is what IsBodyActive reads and writes; Awake also searches it for
    /// the fade Image when none is assigned.
    /// </summary>
    [SerializeField]
    private Canvas canvas;
    
    /// <summary>
    /// Default hold time at full cover for Trans when no wait of zero or more is passed, and the
    /// scale for the random pause between loading-text passes (0.1 to 0.5 times this value).
    /// </summary>
    [SerializeField]
    [MyRange(0.0f,10.0f)]
    protected float trans_interval = 1.0f;

    [SerializeField]
    protected Text loading_label;                                   //ロードの呼び出し
    
    [SerializeField]
    protected Image fadeimage;                                      //フェード用のImage
    
    [SerializeField]
    [Range(0.0f, 1.0f)]
    protected float trans_slider;
    
    [SerializeField]
    protected LoadingTextShow isloadtext_show = LoadingTextShow.ON; //ロードの表示可否用enum
    
    /// <summary>
    /// Typed out one character at a time by ILoadingText.
    /// </summary>
    [SerializeField]
    protected string loading_text = "Now Loading";

    /// <summary>
    /// Put back by FadeTextureInit after a transition, but only when _SetFadeTexture has swapped
    /// the sprite.
    /// </summary>
    [SerializeField]
    protected Sprite normalsoprite;                     //デフォルトのsprite
    /// <summary>
    /// Indexed by SetFadeTexture; an index at or past Count leaves the current sprite unchanged.
    /// </summary>
    [SerializeField]
    protected List<Sprite> fadesprites;                 //フェードのspritesデータ
    public List<Material> fade_materials = new List<Material>();

    /// <summary>
    /// CanvasGroup on the loading label; showing the label forces its alpha to 1, and
    /// ILoadingTextFadeOut animates it.
    /// </summary>
    private CanvasGroup textgroup;

    /// <summary>
    /// 今のシーンが前に居たシーンか
    /// </summary>
    public static bool IsPrevScene
    {
        // Compares the active scene name with the last recorded one; on a change it records the
        // new name and returns true once, so a second read in the same scene returns false. While
        // prevscene is null or empty it returns false and records nothing.
        get
        {
            string nscene = SceneMerge.GetActiveSceneName();
            if (prevscene != nscene && !string.IsNullOrEmpty(prevscene))
            {
                prevscene = nscene;
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Last scene name seen by IsPrevScene; being static, it is shared by every reader.
    /// </summary>
    private static string prevscene;
    
    /// <summary>
    /// アクティブか？
    /// </summary>
    public static bool IsActive { get; private set; }

    /// <summary>
    /// フェードロックか？
    /// </summary>
    public static bool IsFadeLock { get; set; }

    /// <summary>
    /// フェードインか？
    /// </summary>
    public static bool IsFadeIn { get; set; }

    /// <summary>
    /// ローディングテキストの表示可否
    /// </summary>
    /// <value><c>true</c> if is loading text show; otherwise, <c>false</c>.</value>
    public static bool IsLoadingTextShow { get; set; }

    /// <summary>
    /// ローディングテキストが表示可否か？
    /// </summary>
    protected bool IsLoadingTextActive
    {
        // Reads false when no label is assigned; otherwise it is the label object's own active
        // flag, which is also the condition that keeps the ILoadingText loop running.
        get
        {
            bool tmp = false;
            if (loading_label != null)
                tmp = loading_label.gameObject.activeSelf;

            return tmp;
        }

        // Showing the label also resets the CanvasGroup alpha to 1, which undoes an earlier
        // ILoadingTextFadeOut; hiding the label leaves the alpha unchanged.
        private set
        {
            if (loading_label != null)
                loading_label.gameObject.SetActive(value);
            if (value)
                textgroup.alpha = 1.0f;
        }
    }

    /// <summary>
    /// カメラの描画が行われているか
    /// </summary>
    protected bool IsBodyActive
    {
        // With no canvas assigned, the body reads as inactive and writes are ignored.
        get { return canvas != null ? canvas.enabled : false; }
        set { if (canvas != null) canvas.enabled = value; }
    }

    /// <summary>
    /// CameraFader透過率
    /// </summary>
    private float sprite_alpha = 0.0f;               //フェード用imageのアルファ値
    /// <summary>
    /// Every write goes straight to the material through UpdateMaskCutout, so setting Alpha is what
    /// visibly moves the fade; the Trans coroutines use 0 for uncovered and 1 for fully covered.
    /// </summary>
    public float Alpha
    {
        get { return sprite_alpha; }
        set
        {
            this.sprite_alpha = value;
            this.UpdateMaskCutout(sprite_alpha);
        }
    }

    /// <summary>
    /// Static copy of the fade image's colour, taken in Awake. It is the default colour for
    /// overloads that take none, and every coroutine writes it back to the material when it ends.
    /// </summary>
    private static Color initfadercolor;           //ファードの初期カラー値

    /// <summary>
    /// 色替えしたかのフラグ
    /// </summary>
    private bool ischangetexutre;

    /// <summary>
    /// Keeps IUpdateMaskCutout looping; the Trans coroutines set it through that coroutine and
    /// clear it just before their fade-out starts.
    /// </summary>
    private bool ismaskupdate;

    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake()
    {
        // Only the instance that passes CheckInstance is renamed and kept across scene loads.
        if (CheckInstance())
        {
            gameObject.name = "CameraFade";
            DontDestroyOnLoad(gameObject);
        }

        // Starts hidden: _SetCameraActive(false) also clears the label text and sets Alpha to 0.
        if (IsBodyActive)
            this._SetCameraActive(false);

        // Falls back to the first Image under the canvas, including inactive ones, so canvas must
        // be assigned whenever fadeimage is not.
        if (fadeimage == null)
            fadeimage = canvas.GetComponentInChildren<Image>(true);

        // loading_label is required here, because the CanvasGroup is taken from it.
        if (textgroup == null)
            textgroup = loading_label.GetComponent<CanvasGroup>();

        // Copies the inspector choice into the static flag that the Trans coroutines read.
        IsLoadingTextShow = isloadtext_show == LoadingTextShow.ON;

        // Captured after the fadeimage lookup, so the default colour comes from the image that is
        // actually used.
        initfadercolor = fadeimage.color;
    }

    #region Start

    /// <summary>
    /// フェード機能開始
    /// </summary>
    /// <param name="mode">モード切り替え</param>
    /// <param name="interval">フェードスピード</param>
    public static Coroutine Start(Mode mode, float interval)
    { return Singleton<CameraFade>.Instance._Fade(mode, interval, initfadercolor, null, null); }

    /// <summary>
    /// フェード機能開始
    /// </summary>
    /// <param name="mode">モード切り替え</param>
    /// <param name="interval">フェードスピード</param>
    /// <param name="color">フェード色</param>
    public static Coroutine Start(Mode mode, float interval, Color color)
    { return Singleton<CameraFade>.Instance._Fade(mode, interval, color, null, null); }

    /// <summary>
    /// フェード機能開始
    /// </summary>
    /// <param name="mode">モード切り替え</param>
    /// <param name="interval">フェードスピード</param>
    /// <param name="color">フェード色</param>
    /// <param name="action">完了アクション</param>
    public static Coroutine Start(Mode mode, float interval, Color color, System.Action action)
    { return Singleton<CameraFade>.Instance._Fade(mode, interval, color, null, action); }

    /// <summary>
    /// フェード機能開始
    /// </summary>
    /// <param name="mode">モード切り替え</param>
    /// <param name="interval">フェードスピード</param>
    /// <param name="action">完了アクション</param>
    public static Coroutine Start(Mode mode, float interval, System.Action action)
    { return Singleton<CameraFade>.Instance._Fade(mode, interval, initfadercolor, null, action); }

    /// <summary>
    /// フェード機能開始
    /// </summary>
    /// <param name="mode">モード切り替え</param>
    /// <param name="interval">フェードスピード</param>
    /// <param name="scenename">シーン名</param>
    /// <param name="action">完了アクション</param>
    public static Coroutine Start(Mode mode, float interval, string scenename, System.Action action)
    { return Singleton<CameraFade>.Instance._Fade(mode, interval, initfadercolor, scenename, action); }

    /// <summary>
    /// フェード機能開始
    /// </summary>
    /// <param name="mode">モード切り替え</param>
    /// <param name="interval">フェードスピード</param>
    /// <param name="color">フェード色</param>
    /// <param name="scenename">シーン名</param>
    public static Coroutine Start(Mode mode, float interval, Color color, string scenename)
    { return Singleton<CameraFade>.Instance._Fade(mode, interval, color, scenename, null); }

    /// <summary>
    /// フェードのトランジション
    /// </summary>
    /// <param name="interval">フェードスピード</param>
    public static Coroutine Trans(float interval)
    { return Singleton<CameraFade>.Instance._Trans(interval, null, -1.0f, -1.0f, initfadercolor, null); }

    /// <summary>
    /// フェードのトランジション
    /// </summary>
    /// <param name="interval">フェードスピード</param>
    public static Coroutine Trans(float interval, string scenename)
    { return Singleton<CameraFade>.Instance._Trans(interval, scenename, -1.0f, -1.0f, initfadercolor, null); }

    /// <summary>
    /// フェードのトランジション
    /// </summary>
    /// <param name="interval">フェードスピード</param>
    public static Coroutine Trans(float interval, string scenename, IEnumerator ienumerator)
    { return Singleton<CameraFade>.Instance._Trans(interval, initfadercolor, scenename, ienumerator); }

    /// <summary>
    /// フェードのトランジション
    /// </summary>
    /// <param name="interval">フェードスピード</param>
    public static Coroutine Trans(float interval, IEnumerator ienumerator)
    { return Singleton<CameraFade>.Instance._Trans(interval, initfadercolor, string.Empty, ienumerator); }

    /// <summary>
    /// フェードのトランジション
    /// </summary>
    /// <param name="interval">フェードスピード</param>
    /// <param name="wait">待機時間</param>
    public static Coroutine Trans(float interval, float wait)
    { return Singleton<CameraFade>.Instance._Trans(interval, null, -1.0f, wait, initfadercolor, null); }

    /// <summary>
    /// フェードのトランジション
    /// </summary>
    /// <param name="interval">フェードスピード</param>
    /// <param name="wait">待機時間</param>
    public static Coroutine Trans(float interval, float wait, Color color)
    { return Singleton<CameraFade>.Instance._Trans(interval, null, -1.0f, wait, color, null); }

    /// <summary>
    /// フェードのトランジション
    /// </summary>
    /// <param name="interval">フェードスピード</param>
    /// <param name="action">完了アクション</param>
    public static Coroutine Trans(float interval, System.Action action)
    { return Singleton<CameraFade>.Instance._Trans(interval, null, -1.0f, -1.0f, initfadercolor, action); }

    /// <summary>
    /// フェードのトランジション
    /// </summary>
    /// <param name="interval">フェードスピード</param>
    /// <param name="wait">待機時間</param>
    /// <param name="action">完了アクション</param>
    public static Coroutine Trans(float interval, float wait, System.Action action)
    { return Singleton<CameraFade>.Instance._Trans(interval, null, -1.0f, wait, initfadercolor, action); }

    /// <summary>
    /// フェードのトランジション
    /// </summary>
    /// <param name="interval">フェードスピード</param>
    /// <param name="wait">待機時間</param>
    /// <param name="color">フェード色</param>
    /// <param name="action">完了アクション</param>
    public static Coroutine Trans(float interval, float wait, Color color, System.Action action)
    { return Singleton<CameraFade>.Instance._Trans(interval, null, -1.0f, wait, color, action); }

    /// <summary>
    /// フェードのトランジション
    /// </summary>
    /// <param name="interval">フェードスピード</param>
    /// <param name="startwait">開始待機時間</param>
    /// <param name="wait">待機時間</param>
    /// <param name="color">フェード色</param>
    /// <param name="action">完了アクション</param>
    public static Coroutine Trans(float interval, float startwait, float wait, Color color, System.Action action)
    { return Singleton<CameraFade>.Instance._Trans(interval, null, startwait, wait, color, action); }

    /// <summary>
    /// フェードのトランジション
    /// </summary>
    /// <param name="interval">フェードスピード</param>
    /// <param name="scenename">シーン名</param>
    /// <param name="wait">待機時間</param>
    /// <param name="color">フェード色</param>
    /// <param name="action">完了アクション</param>
    public static Coroutine Trans(float interval, string scenename, float wait, Color color, System.Action action)
    { return Singleton<CameraFade>.Instance._Trans(interval, scenename, -1.0f, wait, color, action); }

    /// <summary>
    /// フェードのトランジション
    /// </summary>
    /// <param name="interval">フェードスピード</param>
    /// <param name="scenename">シーン名</param>
    /// <param name="wait">待機時間</param>
    public static Coroutine Trans(float interval, string scenename, float wait)
    { return Singleton<CameraFade>.Instance._Trans(interval, scenename, -1.0f, wait, initfadercolor, null); }

    /// <summary>
    /// フェードのトランジション
    /// </summary>
    /// <param name="interval">フェードスピード</param>
    /// <param name="scenename">シーン名</param>
    /// <param name="wait">待機時間</param>
    /// <param name="action">完了アクション</param>
    public static Coroutine Trans(float interval, string scenename, float wait, System.Action action)
    { return Singleton<CameraFade>.Instance._Trans(interval, scenename, -1.0f, wait, initfadercolor, action); }

    #endregion

    #region _Start

    /// <summary>
    /// All Start overloads arrive here; the returned Coroutine lets a caller yield until the
    /// one-way fade ends. Colour defaults to initfadercolor, and scenename and action default to
    /// null.
    /// </summary>
    private Coroutine _Fade(Mode mode, float interval, Color color, string scenename, System.Action action)
    { return StartCoroutine(this.IFade(mode, interval, color, scenename, action)); }

    /// <summary>
    /// Trans overloads without an IEnumerator arrive here. A startwait of -1 means no initial
    /// delay, and a wait of -1 means trans_interval is used as the hold.
    /// </summary>
    private Coroutine _Trans(float interval, string scenename, float startwait, float wait, Color color, System.Action action)
    { return StartCoroutine(this.IFade(interval, scenename, startwait, wait, color, action)); }

    /// <summary>
    /// Trans overloads with an IEnumerator arrive here; the screen stays covered until that
    /// coroutine finishes instead of for a fixed time.
    /// </summary>
    private Coroutine _Trans(float interval, Color color, string scenename, IEnumerator ienumerator)
    { return StartCoroutine(this.IFade(interval, color, scenename, ienumerator)); }

    #endregion

    /// <summary>
    /// このインスタンスをアクティブにするか？
    /// </summary>
    public static void SetCameraActive(bool isactive)
    { Singleton<CameraFade>.Instance._SetCameraActive(isactive); }

    /// <summary>
    /// Shows or hides the cover at once, with no animation: full cover at Alpha 1 or none at Alpha
    /// 0, and the loading text is cleared either way.
    /// </summary>
    private void _SetCameraActive(bool isactive)
    {
        IsActive = isactive;
        IsBodyActive = isactive;
        loading_label.text = string.Empty;
        this.Alpha = isactive ? 1.0f : 0.0f;
    }

    /// <summary>
    /// texturesのindex化テクスチャをフェードに利用する
    /// </summary>
    /// <param name="index">Index.</param>
    public static void SetFadeTexture(int index)
    { Singleton<CameraFade>.Instance._SetFadeTexture(index); }

    /// <summary>
    /// The swapped sprite stays in place until the next fade coroutine finishes and calls
    /// FadeTextureInit.
    /// </summary>
    private void _SetFadeTexture(int index)
    {
        if (this.fadesprites == null) return;
        if (fadesprites.Count > index)
        {
            this.ischangetexutre = true;
            this.fadeimage.sprite = this.fadesprites[index];
        }
    }

    /// <summary>
    /// 外部よりフェードイメージの回転指示を受け付ける
    /// </summary>
    public static void SetFadeTextureRote(Quaternion rote)
    { Singleton<CameraFade>.Instance._SetFadeTextureRote(rote); }
    public static void SetFadeTextureRote(Vector3 euler)
    { Singleton<CameraFade>.Instance._SetFadeTextureRote(euler); }


    /// <summary>
    /// 外部よりフェードイメージの回転指示を随時行う
    /// </summary>
    public static void AddFadeTextureRote(Quaternion rote)
    { Singleton<CameraFade>.Instance._AddFadeTextureRote(rote); }
    public static void AddFadeTextureRote(Vector3 euler)
    { Singleton<CameraFade>.Instance._AddFadeTextureRote(euler); }

    //セット
    private void _SetFadeTextureRote(Quaternion rote)
    {
        // Each rotation helper does nothing when no fade image is set.
        if (fadeimage == null)
            return;

        RectTransform rect = fadeimage.rectTransform;
        // Replaces the rotation outright, unlike the Add versions.
        rect.localRotation = rote;
    }
    private void _SetFadeTextureRote(Vector3 euler)
    {
        if (fadeimage == null)
            return;

        RectTransform rect = fadeimage.rectTransform;
        rect.localRotation = Quaternion.Euler(euler);
    }

    //加算
    private void _AddFadeTextureRote(Quaternion rote)
    {
        if (fadeimage == null)
            return;

        RectTransform rect = fadeimage.rectTransform;
        // Multiplying on the right applies the new rotation in the image's local frame on top of
        // the current one, so repeated calls add up; for example, two calls with (0, 0, 45) leave
        // the image at 90 degrees about z.
        rect.localRotation = rect.localRotation * rote;
    }
    private void _AddFadeTextureRote(Vector3 euler)
    {
        if (fadeimage == null)
            return;

        RectTransform rect = fadeimage.rectTransform;
        rect.localRotation = rect.localRotation * Quaternion.Euler(euler);
    }

    /// <summary>
    /// 外部よりフェードイメージの色替え指示を受け付ける
    /// </summary>
    public static void FadeTextureColorInit()
    { Singleton<CameraFade>.Instance._FadeTextureColorInit(); }

    public static void SetFadeTextureColor(Color color)
    { Singleton<CameraFade>.Instance._SetFadeTextureColor(color); }

    /// <summary>
    /// The colour goes on the image's material rather than its Graphic colour. Each fade coroutine
    /// writes the material colour at its start and restores initfadercolor at its end, so a colour
    /// set between transitions lasts only until the next one starts.
    /// </summary>
    public void _FadeTextureColorInit()
    {
        fadeimage.material.color = initfadercolor;
    }

    public void _SetFadeTextureColor(Color color)
    {
        fadeimage.material.color = color;
    }

    /// <summary>
    /// フェードのテクスチャを元に戻す
    /// </summary>
    private void FadeTextureInit()
    {
        // Restores the sprite only when one was swapped, so an inspector-set sprite is otherwise
        // left alone.
        if (this.ischangetexutre)
        {
            this.ischangetexutre = false;
            this.fadeimage.sprite = normalsoprite;
        }
    }

    /// <summary>
    /// フェードのコルーチン
    /// </summary>
    /// <param name="mode">侵出か浸透か</param>
    /// <param name="interval">インターバル</param>
    /// <param name="action">アクション変数</param>
    private IEnumerator IFade(Mode mode, float interval, Color color, string scenename, System.Action action)
    {
        // Applied before the canvas is enabled, so the first visible frame already has the
        // requested colour.
        fadeimage.material.color = color;

        IsActive = true;
        IsBodyActive = true;

        // Mode In runs Alpha from 0 to 1; Mode Out runs it from 1 to 0.
        float min = mode == Mode.In ? 0.0f : 1.0f;
        float max = mode == Mode.In ? 1.0f : 0.0f;

        float starttime;
        float diff;

        // Set before any wait, so the starting state shows at once; for Out, that is full cover.
        this.Alpha = min;

        // Only fade-out waits on IsFadeLock, holding the cover until the caller releases the lock.
        if (mode == Mode.Out)
        {
            yield return new WaitWhile(() => CameraFade.IsFadeLock);
        }

        // Real time is used, so the fade runs at the same speed when Time.timeScale is 0 or
        // changed.
        starttime = Time.realtimeSinceStartup;
        diff = Time.realtimeSinceStartup - starttime;

        while (diff <= interval)
        {
            // Because min is replaced by the current Alpha each frame, each step lerps from where
            // the previous frame landed, and Alpha closes on max faster than a straight line. For
            // example, with interval 1 and frames at 0.5 s and 0.75 s, Alpha becomes 0.5 and then
            // 0.5 + 0.5 × 0.75 = 0.875.
            this.Alpha = Mathf.Lerp(min, max, (diff) / interval);
            min = this.Alpha;
            this.loading_label.color.SetColor(this.Alpha);

            diff = Time.realtimeSinceStartup - starttime;
            yield return null;
        }

        // The action runs while the final Alpha is still shown, before any scene load and before
        // the canvas is hidden.
        if (action != null)
        {
            action();
        }

        // Loads through SceneManager directly, whereas the Trans overloads that take a wait load
        // through SceneMerge.
        if (!string.IsNullOrEmpty(scenename))
        {
            SceneManager.LoadScene(scenename);
        }

        // One more frame passes before the canvas is hidden, so the scene load requested above is
        // applied first.
        yield return null;
        IsActive = false;
        IsBodyActive = false;
        fadeimage.material.color = initfadercolor;
        this.FadeTextureInit();
    }

    /// <summary>
    /// 浸透から侵出
    /// </summary>
    /// <param name="interval">インターバル</param>
    /// <param name="action">アクション変数</param>
    private IEnumerator IFade(float interval, string scenename, float startwait, float wait, Color color, System.Action action)
    {
        // Runs a full round trip. It fades to cover over interval and runs the action and scene
        // load while covered. It then holds until IsFadeLock clears and the wait has passed, and
        // fades back out over the same interval.
        fadeimage.material.color = color;

        IsActive = true;
        IsBodyActive = true;

        this.Alpha = 0.0f;

        // Only a positive startwait causes a delay; the -1 that most overloads pass skips it.
        // During this delay the canvas is already on at Alpha 0.
        if (startwait > 0.0f)
        {
            yield return CoroutineCommon.Wait(startwait);
        }

        float starttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - starttime;

        // Here diff is refreshed after the yield, so the loop ends on the first frame past
        // interval without writing a value for that frame; the Alpha = 1 after the loop covers
        // that frame.
        while (diff <= interval)
        {
            this.Alpha = Mathf.Lerp(0.0f, 1.0f, (diff) / interval);

            yield return null;
            diff = Time.realtimeSinceStartup - starttime;
        }

        this.Alpha = 1.0f;

        // The loading text starts only once the screen is fully covered; ILoadingText keeps typing
        // until IsLoadingTextActive goes false.
        if (IsLoadingTextShow)
        {
            IsLoadingTextActive = true;
            StartCoroutine(ILoadingText());
        }

        // The action runs on the covered screen, before the scene load is requested.
        if (action != null)
        {
            action();
        }

        // Re-applies the full-cover range to the material every frame while covered, and also
        // refreshes _MaskTex from the image's current texture each time.
        StartCoroutine(IUpdateMaskCutout(1.0f));

        if (!string.IsNullOrEmpty(scenename))
        {
            // This overload loads the scene through SceneMerge in Single mode.
            SceneMerge.LoadScene(scenename, LoadSceneMode.Single);
        }

        // Holds at full cover while IsFadeLock is true. The flag is then forced false, so the next
        // transition does not start locked.
        yield return new WaitWhile(() => IsFadeLock);
        IsFadeLock = false;

        // A wait of zero or more is used as given, so 0 means no hold; a negative wait such as the
        // default -1 falls back to trans_interval. For example, wait -1 with trans_interval 1
        // holds for one second. Unlike the fades, this hold runs on scaled time.
        float waitinterval = wait >= 0.0f ? wait : trans_interval;
        if (waitinterval > 0.0f)
        {
            yield return new WaitForSeconds(waitinterval);
        }

        // Hiding the label ends the ILoadingText loop at its next check.
        if (IsLoadingTextShow)
        {
            IsLoadingTextActive = false;
        }

        // Stops IUpdateMaskCutout before the fade-out, so from here on Alpha alone drives the
        // mask.
        ismaskupdate = false;

        starttime = Time.realtimeSinceStartup;
        diff = Time.realtimeSinceStartup - starttime;

        while (diff <= interval)
        {
            this.Alpha = Mathf.Lerp(1.0f, 0.0f, (diff) / interval);

            yield return null;
            diff = Time.realtimeSinceStartup - starttime;
        }

        // Forces the screen fully uncovered, because the loop can exit without writing 0.
        this.Alpha = 0.0f;

        // Turns loading text back on for later transitions, so switching IsLoadingTextShow off
        // before a call suppresses the text for that one transition only.
        if (!IsLoadingTextShow)
        {
            IsLoadingTextShow = true;
        }

        // Flags are cleared and the canvas turned off before the colour and sprite are reset, so a
        // transition started afterwards begins from the defaults.
        IsActive = false;
        IsBodyActive = false;
        fadeimage.material.color = initfadercolor;
        this.FadeTextureInit();
    }

    /// <summary>
    /// 浸透から侵出
    /// </summary>
    /// <param name="interval">インターバル</param>
    private IEnumerator IFade(float interval, Color color, string scenename, IEnumerator ienumerator)
    {
        // Same round trip as the timed Trans, but the covered phase lasts as long as the caller's
        // coroutine, with no startwait, no action, no IsFadeLock hold and no fixed wait.
        fadeimage.material.color = color;

        IsActive = true;
        IsBodyActive = true;

        float starttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - starttime;

        this.Alpha = 0.0f;

        // No Alpha = 1 follows this loop; instead, the IUpdateMaskCutout(1) started below writes
        // the full-cover range to the material every frame.
        while (diff <= interval)
        {
            this.Alpha = Mathf.Lerp(0.0f, 1.0f, (diff) / interval);

            diff = Time.realtimeSinceStartup - starttime;
            yield return null;
        }

        if (IsLoadingTextShow)
        {
            IsLoadingTextActive = true;
            StartCoroutine(ILoadingText());
        }

        StartCoroutine(IUpdateMaskCutout(1.0f));

        if (!string.IsNullOrEmpty(scenename))
        {
            // The scene load is requested in the same frame that the caller's coroutine is
            // started.
            SceneManager.LoadScene(scenename);
        }

        // A null ienumerator moves straight to the fade-out. The coroutine is started on this
        // object rather than on the caller's.
        if (ienumerator != null)
        {
            yield return StartCoroutine(ienumerator);
        }

        if (IsLoadingTextShow)
        {
            IsLoadingTextActive = false;
        }

        ismaskupdate = false;

        starttime = Time.realtimeSinceStartup;
        diff = Time.realtimeSinceStartup - starttime;

        while (diff <= interval)
        {
            this.Alpha = Mathf.Lerp(1.0f, 0.0f, (diff) / interval);

            diff = Time.realtimeSinceStartup - starttime;
            yield return null;
        }

        if (!IsLoadingTextShow)
        {
            IsLoadingTextShow = true;
        }

        IsActive = false;
        IsBodyActive = false;
        fadeimage.material.color = initfadercolor;
        this.FadeTextureInit();
    }

    /// <summary>
    /// ローディングテキストをフェードアウトする
    /// </summary>
    public static IEnumerator ILoadingTextFadeOut(float interval)
    { return Singleton<CameraFade>.Instance._ILoadingTextFadeOut(interval); }

    /// <summary>
    /// Fades only the loading label's CanvasGroup from 1 to 0 over interval in real time and leaves
    /// the fade image alone. The label stays active, and showing it again through
    /// IsLoadingTextActive resets the alpha to 1.
    /// </summary>
    private IEnumerator _ILoadingTextFadeOut(float interval)
    {
        float starttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - starttime;

        textgroup.alpha = 1.0f;

        while (diff <= interval)
        {
            textgroup.alpha = Mathf.Lerp(1.0f, 0.0f, (diff) / interval);

            diff = Time.realtimeSinceStartup - starttime;
            yield return null;
        }

        // Pins the alpha at 0, because the loop may stop short of it.
        textgroup.alpha = 0.0f;

        yield return null;
    }

    /// <summary>
    /// Types loading_text at one character per frame, each frame lasting at least 0.01 s. It then
    /// pauses for a random 0.1 to 0.5 times trans_interval and starts again from an empty label.
    /// For example, "Now Loading" (11 characters) takes at least 0.11 s to type, and with
    /// trans_interval 1 the pause lasts 0.1 to 0.5 s.
    /// </summary>
    private IEnumerator ILoadingText()
    {
        while (IsLoadingTextActive)
        {
            loading_label.text = string.Empty;
            for (int i = 0; i < loading_text.Length; i++)
            {
                // Builds on the label's current text, so anything written to the label elsewhere
                // during a pass stays as the prefix.
                string text = PublicMethod.StringBuild(loading_label.text, loading_text[i].ToString());
                loading_label.text = text;
                yield return new WaitForSeconds(0.01f);
            }
            yield return new WaitForSeconds(trans_interval * Random.Range(0.1f, 0.5f));
        }
    }

    /// <summary>
    /// Passes the image's current texture as _MaskTex and 1 - range as _Range; for example, Alpha
    /// 0.25 writes 0.75. Nothing happens without an image or a material.
    /// </summary>
    private void UpdateMaskCutout(float range)
    {
        if (fadeimage == null) return;

        if (fadeimage.material != null)
        {
            fadeimage.material.SetTexture("_MaskTex", fadeimage.mainTexture);
            fadeimage.material.SetFloat("_Range", 1.0f - range);
        }
    }

    /// <summary>
    /// Loops until ismaskupdate is set false elsewhere; the flag is set on entry, so an earlier
    /// false does not end the loop at once.
    /// </summary>
    private IEnumerator IUpdateMaskCutout(float range)
    {
        if (!this.ismaskupdate)
        {
            this.ismaskupdate = true;
        }

        while (this.ismaskupdate)
        {
            this.UpdateMaskCutout(range);
            yield return null;
        }
    }
}
