/*
 * Drives one stage's background scene. Init must run first: it pulls the managers from the game
 * manager, wires the back button and arrows, initialises every child stage object and shows the
 * starting location. Moves go through BgMove, which starts the IMoveBg coroutine. That coroutine
 * locks input and fades the camera; its fade callback calls BgShow to swap the background and
 * refresh location, buttons and volume, and then the coroutine unlocks and raises OnBgMoveFinish.
 * The remaining public methods are helpers for stage objects and buttons: one-shot dialogue gated
 * by Session flags, close-up screens, sounds, named events and save flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UI;
using EscapeSystem;

public class StageBehavior : MonoBehaviour
{
    /// <summary>
    /// Bg移動時のBGObjにアタッチするスクリプト
    /// もろもろ便利な機能を所持
    /// </summary>
    
    // フェード
    [SerializeField, MyRange(0f, 1f)]
    private float movetime;
    /// <summary>
    /// Colour passed to the camera fade on every background move.
    /// </summary>
    [SerializeField]
    private Color movecolor;

    // Managerそれぞれ
    private BaseGameManager manager;
    private BgObjManager GetBg;
    private UpScreenManager GetUpScreen;
    private ItemManager GetItem;
    private UIManager GetUI;
    private UIToolBar GetToolbar;
    private string st_leveltag;
    private AudioObject bgm;
    /// <summary>
    /// Named callbacks run by EventExecute; a key that is not registered is only logged.
    /// </summary>
    public Dictionary<string, System.Action> Events = new Dictionary<string, System.Action>();

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public UIButtonObj back { get; private set; }
    /// <summary>
    /// 左矢印
    /// </summary>
    public UIBottombar.ArrowObj leftarrow { get; private set; }
    /// <summary>
    /// 右矢印
    /// </summary>
    public UIBottombar.ArrowObj rightarrow { get; private set; }

    /// <summary>
    /// Raised with the destination tag after a move has finished and input has been unlocked.
    /// </summary>
    public event System.Action<string> OnBgMoveFinish;
    /// <summary>
    /// Raised with the destination tag inside the fade callback, right after the background has
    /// been swapped.
    /// </summary>
    public event System.Action<string> OnBgMoveNow;

    #region 初期化
    public void Init(BaseGameManager _manager)
    {
        // MainGameManager取得
        manager = _manager;

        // Managerそれぞれ取得
        GetBg = manager.GetBgObj;
        GetUpScreen = manager.GetUpScreen;
        GetItem = manager.GetItem;
        GetUI = manager.GetUIManager;
        GetToolbar = GetUI.ToolBar;

        // backbuttonを戻るアクションに入れる
        back = GetUI.ToolBar.Bottombar.back;
        // The back button runs MoveBgBack, which picks its destination from the current background
        // tag.
        back.OnEvent += MoveBgBack;
        back.IsActive = false; // 初期化時に一回バックボタンオフしとく

        leftarrow = GetUI.ToolBar.Bottombar.LeftArrow;
        leftarrow.SetEvent(OnLeft);
        rightarrow = GetUI.ToolBar.Bottombar.RightArrow;
        rightarrow.SetEvent(OnRight);

        // Must come after back and both arrows are assigned, because it dereferences them without
        // null checks.
        ArrowButtonCheck();

        // 現在シーンのID取得
        st_leveltag = SceneMerge.GetActiveSceneID("stage_");

        // 背景起動時のイベント
        manager.OnBgShowEvent += (bgtag) =>
        {
            OnBgShow(bgtag);
        };

        // 背景取得時のイベント
        manager.OnBgCloseEvent += (bgtag) =>
        {
            OnBgClose(bgtag);
        };

        // StageObjを拾って、Initを実行させる
        var stageobjs = transform.GetComponentsInChildren<StageExtension.IStageObject>(true);
        // The true argument includes inactive children, so stage objects hidden at start are still
        // initialised with the manager.
        for (int i = 0; i < stageobjs.Length; i++)
        {
            stageobjs[i].Init(manager);
        }

        // ロケーションスタート
        GetUI.ToolBar.SetLocation(GetLocationName(GetBg.GetBgTag));

        OnBgMoveFinish += HandleOnBgMoveFinish;
    }

    #endregion

    #region ボタン処理

    /// <summary>
    /// バックボタンがonかどうか
    /// </summary>
    public void ArrowButtonCheck()
    {
        // Each control is shown unless the manager reports it hidden for the current background
        // tag.
        back.IsActive = !manager.IsBackHide(GetBg.GetBgTag);

        leftarrow.IsActive = !manager.IsLeftArrowHide(GetBg.GetBgTag);
        rightarrow.IsActive = !manager.IsRightArrowHide(GetBg.GetBgTag);
    }

    /// <summary>
    /// Same visibility rule as ArrowButtonCheck, but null-checked so it can be called before Init
    /// sets the buttons. Visibility comes from the current background tag, not from the bgtag
    /// argument.
    /// </summary>
    public void BgMovedEvent(string bgtag)
    {
        if (back != null)
        {
            back.IsActive = !manager.IsBackHide(GetBg.GetBgTag);
        }

        if (leftarrow != null)
        {
            leftarrow.IsActive = !manager.IsLeftArrowHide(GetBg.GetBgTag);
        }

        if (rightarrow != null)
        {
            rightarrow.IsActive = !manager.IsRightArrowHide(GetBg.GetBgTag);
        }
    }

    /// <summary>
    /// 左矢印を押したときのシステム
    /// </summary>
    /// <param name="bgtag">Bgタグ.</param>
    void OnLeft(string bgtag)
    {

    }

    /// <summary>
    /// 右矢印が押された時のシステム
    /// </summary>
    /// <param name="bgtag">Bgタグ.</param>
    void OnRight(string bgtag)
    {

    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    void MoveBgBack()
    {
        // Maps the current tag to a move method; the method's number is not the destination's
        // index. For example, from 広間 it calls OnBg02Move, which moves to 廊下_南. On any tag not
        // listed, the back button has no effect.
        if (GetBg.GetBgTag == "廊下_南")
        {
            OnBg01Move();
        }
        else if (GetBg.GetBgTag == "広間")
        {
            OnBg02Move();
        }
        else if (GetBg.GetBgTag == "庭")
        {
            OnBg06Move();
        }
        else if (GetBg.GetBgTag == "廊下_北")
        {
            OnBg07Move();
        }
        else if (GetBg.GetBgTag == "裏門")
        {
            OnBg05Move();
        }
    }
    #endregion

    #region 上の画像のやつ
    public void OnBgUpShow(string bgtag)
    {
        OnBgUpShow(bgtag, true);
    }

    /// <summary>
    /// Plays the up sound when requested, then asks the manager to show the close-up for bgtag.
    /// </summary>
    public void OnBgUpShow(string bgtag, bool issound)
    {
        if (issound)
        {
            AudioController.Play("up");
        }
        manager.BgUp(bgtag);
    }

    public void OnBgUpNoEventShow(string bgtag)
    {
        OnBgUpNoEventShow(bgtag, true);
    }

    public void OnBgUpNoEventShow(string bgtag, bool issound)
    {
        // The up sound is skipped while the get sound is still playing, and false is passed to
        // BgUp for the no-event variant.
        if (issound && !AudioController.IsPlaying("get"))
        {
            AudioController.Play("up");
        }
        manager.BgUp(bgtag, false);
    }

    public void OnBgUpHide(string bgtag)
    {
        manager.BgUpRemove(bgtag);
    }

    #endregion

    #region イベント
    void OnBgShow(string bgtag)
    {
    }

    void OnBgClose(string bgtag)
    {
    }

    void HandleOnBgMoveFinish(string value)
    {


    }
    #endregion


    /// <summary>
    /// UpScreen起動用の関数
    /// </summary>
    public void OnItemUpShow(string uptag)
    {
        GetUpScreen.Show(uptag);
    }

    /// <summary>
    /// 取得不可の時に一定の確率でセリフ
    /// </summary>
    public void OnNoneGetItem()
    {
        // Random.Range with int arguments excludes the maximum, so the tag ends in 1 or 2, e.g.
        // 入手不可_2.
        string _st_calltag = PublicMethod.StringBuild("入手不可_", Random.Range(1, 3));
        manager.TextWindowShow("共通", _st_calltag);
    }

    #region Bg移動時の処理
    /// <summary>
    /// Bg移動時のエフェクト
    /// </summary>
    /// <returns></returns>
    /// <param name="leveltag">移動先のレベルタグ</param>
    /// <param name="stagetag">移動先のステージタグ</param>
    public IEnumerator IMoveBg(string leveltag, string stagetag)
    {
        // Both shorter overloads forward to the four-argument version and pass null for the
        // missing callbacks.
        yield return IMoveBg(leveltag, stagetag, null, null);
    }

    /// <summary>
    /// Bg移動時のエフェクト
    /// </summary>
    /// <returns></returns>
    /// <param name="leveltag">移動先のレベルタグ</param>
    /// <param name="stagetag">移動先のステージタグ</param>
    public IEnumerator IMoveBg(string leveltag, string stagetag, System.Action fadeevent)
    {
        yield return IMoveBg(leveltag, stagetag, fadeevent, null);
    }

    /// <summary>
    /// Bg移動時のエフェクト
    /// </summary>
    /// <returns></returns>
    /// <param name="leveltag">移動先のレベルタグ</param>
    /// <param name="stagetag">移動先のステージタグ</param>
    /// <param name="fadeevent">背景を変える瞬間イベント</param>
    public IEnumerator IMoveBg(string leveltag, string stagetag, System.Action fadeevent, System.Action fadefinishevent)
    {
        // An open text window is closed without sound before moving, so dialogue does not stay on
        // screen over the new background.
        if (manager.GetTextWindow.IsActive)
        {
            manager.GetTextWindow.OnClose_NoSound();
        }

        // 移動中ロック
        manager.EventLock(true, true);

        // 背景フェード中に鳴らす音
        if (AudioController.IsPlaying("btn_move"))
        {
            // Stopping a move sound that is still running restarts it, so its length matches this
            // fade.
            AudioController.Stop("btn_move");
        }
        var audio = AudioController.Play("btn_move");
        // Fade timing comes from the sound: half the clip length goes to CameraFade.Trans. A 0.8 s
        // clip gives 0.4; without an audio object, the 0.25 fallback gives 0.125.
        var _st_cliptime = audio != null ? audio.clipLength : 0.25f;

        // カメラのフェード処理
        yield return CameraFade.Trans(_st_cliptime / 2, 0, movecolor,
                                    () =>
                                    {
                                        // Order inside the callback: swap the background, notify
                                        // OnBgMoveNow, change music, then run the caller's
                                        // fadeevent last.
                                        BgShow(leveltag, stagetag);
                                        if (OnBgMoveNow != null)
                                        {
                                            OnBgMoveNow(stagetag);
                                        }

                                        BGMChange(stagetag);

                                        // なにか処理挟みたいなら先にここに挟む
                                        if (fadeevent != null)
                                        {
                                            fadeevent();
                                        }
                                    });
        // Waits one frame after the fade before unlocking.
        yield return null;

        // 移動中ロック解除
        manager.EventLock(false, true);
        // Clears the flag set by BgMove; until this point every further BgMove call is ignored.
        ismove = false;

        // fadeevent実行時にリセットがかかるならここではnullに入ります
        if (fadefinishevent != null)
        {
            fadefinishevent();
        }

        if (OnBgMoveFinish != null)
        {
            OnBgMoveFinish(stagetag);
        }

        // Once the st8_clear flag is set, each completed move sets IsCollLock on the background
        // manager.
        if (Session.GetBool("st8_clear"))
        {
            GetBg.IsCollLock = true;
        }
    }

    public void BGMChange(string stagetag)
    {
    }
    #endregion

    #region Bg変更時の処理
    /// <summary>
    /// ロケーション名を取得します
    /// </summary>
    /// <returns>The location name.</returns>
    /// <param name="stagetag">Stagetag.</param>
    string GetLocationName(string stagetag)
    {
        // Location names are the tags themselves.
        return stagetag;
    }

    // スタートロケーションセット
    public void SetLocation(string stagetag)
    {
        GetUI.ToolBar.SetLocation(GetLocationName(stagetag));
    }

    // 視界移動
    public void BgShow(string leveltag, string stagetag)
    {
        // 背景移動
        manager.BgMove(leveltag, stagetag);

        // ロケーション修正
        GetUI.ToolBar.SetLocation(GetLocationName(stagetag));

        // Refreshes back and arrow visibility for the new background before close-ups are handled.
        BgMovedEvent(stagetag);

        // 上の画面などEvent時になくして黒く見せます
        if (manager.IsBgUp)
        {
            // 黒くする関数
            manager.AllBgUpClose();

            // バー2こきえる
            GetUI.ToolBar.IsToolBarActive(ToolBarType.Bottom, false);
        }

        // The game manager is notified only after close-ups are closed and the bottom bar is
        // hidden; the music volume is then set for the new tag.
        manager.BgMovedEvent(stagetag);
        BGMVolume();
    }
    #endregion

    #region ボタン内容系

    /// <summary>
    /// True from BgMove until IMoveBg finishes, so repeated presses cannot start overlapping moves.
    /// </summary>
    private bool ismove;
    /// <summary>
    /// 背景移動させる便利メソッド
    /// </summary>
    /// <param name="leveltag">Leveltag.</param>
    /// <param name="bgtag">Bgtag.</param>
    void BgMove(string leveltag, string bgtag)
    {
        if (ismove)
        {
            return;
        }

        ismove = true;
        // Uses the two-argument IMoveBg, so no fade callbacks are passed.
        CoroutineCommon.Start(IMoveBg(leveltag, bgtag));
    }

    // アイテム入手時のセリフ
    public void GetItemSeif(string savetag, string calltag)
    {
        // Runs once per savetag: the flag is set first, close-ups are closed, then the dialogue is
        // shown. An empty calltag selects a random common line ending in 1 or 2; otherwise calltag
        // is looked up under this scene's level tag.
        if (!Session.GetBool(savetag))
        {
            Session.SetBool(savetag, true);
            GetUpScreen.AllClose(false);
            manager.AllBgUpClose();

            string leveltag = string.Empty;
            if (string.IsNullOrEmpty(calltag))
            {
                leveltag = "共通";
                calltag = PublicMethod.StringBuild("アイテム入手時_", Random.Range(1, 3));
            }
            else
            {
                leveltag = st_leveltag;
            }
            manager.TextWindowShow(leveltag, calltag);
        }
    }

    // スキップなしのセリフ
    public void OnceStageSerif(string savetag, string calltag)
    {
        // Same once-per-savetag rule, shown from the stage's dialogue set.
        if (!Session.GetBool(savetag))
        {
            Session.SetBool(savetag, true);
            manager.TextWindowShow_Stage(calltag);
        }
    }

    // スキップできないセリアフ
    public IEnumerator OnceStageSerif_Event(string savetag, string calltag)
    {
        // Yields until the event dialogue finishes; if the flag is already set, the coroutine ends
        // at once.
        if (!Session.GetBool(savetag))
        {
            Session.SetBool(savetag, true);
            yield return manager.TextWindowEventShow_Stage(calltag);
        }
    }

    /// <summary>
    /// 正解不正解のセリフ
    /// </summary>
    /// <param name="issuccess">If set to <c>true</c> issuccess.</param>
    public IEnumerator IInputSerif(bool issuccess)
    {
        // Picks the correct or wrong prefix and appends 1 or 2, e.g. 入力_正解_1.
        var txt = issuccess ? "入力_正解_" : "入力_間違う_";
        txt = PublicMethod.StringBuild(txt, Random.Range(1, 3));
        yield return manager.TextWindowEventShow("共通", txt);
    }

    public IEnumerator IInputSerif()
    {
        yield return manager.TextWindowEventShow_Common("開いた");
    }

    /// <summary>
    /// 入力が違うときのセリフ
    /// </summary>
    public void InputFailed()
    {
        var txt = "入力_失敗";
        txt = PublicMethod.StringBuild(txt);
        manager.TextWindowShow("共通", txt);
    }

    public void OnSerif_Stage(string calltag)
    {
        manager.TextWindowShow_Stage(calltag);
    }

    public void OnOnceSerif_Stage(string calltag)
    {
        // The once-flag key joins scene name and calltag with an _st suffix; scene stage_01 and
        // calltag door give stage_01_door_st. The common variant uses _com, so the same calltag is
        // tracked separately for each.
        string _st_savetag = PublicMethod.StringBuild(SceneMerge.GetActiveSceneName(), "_", calltag, "_st");

        if (!Session.GetBool(_st_savetag))
        {
            Session.SetBool(_st_savetag, true);
            manager.TextWindowShow_Stage(calltag);
        }
    }

    public void OnSerif_Common(string calltag)
    {
        manager.TextWindowShow_Common(calltag);
    }

    public void OnOnceSerif_Common(string calltag)
    {
        string _st_savetag = PublicMethod.StringBuild(SceneMerge.GetActiveSceneName(), "_", calltag, "_com");

        if (!Session.GetBool(_st_savetag))
        {
            Session.SetBool(_st_savetag, true);
            manager.TextWindowShow_Common(calltag);
        }
    }

    public void SoundPlay(string audioid)
    {
        AudioController.Play(audioid);
    }

    void BGMVolume()
    {
        string txt = GetBg.GetBgTag;
        float volume = 1f;

        // Volume depends on the current background tag: 0.6 for 居間, 0.4 for トンネル, otherwise 1. It
        // is applied only while bgm holds an audio object.
        if (txt == "居間")
        {
            volume = 0.6f;
        }
        else if (txt == "トンネル")
        {
            volume = 0.4f;
        }

        if (bgm != null)
        {
            bgm.volume = volume;
        }
    }

    public void BGMStop()
    {
        AudioController.StopMusic(0.5f);
    }

    /// <summary>
    /// audiotag.clipLengthで待つときのコルーチン
    /// </summary>
    /// <returns>The audio length wait.</returns>
    /// <param name="audiotag">Audiotag.</param>
    public IEnumerator IAudioLengthWait(string audiotag)
    {
        // Default padding of 0.5 after the clip.
        yield return IAudioLengthWait(audiotag, 0.5f);
    }

    public IEnumerator IAudioLengthWait(string audiotag, float waittime)
    {
        var _st_cliptime = waittime;
        var audio = AudioController.Play(audiotag);
        if (audio != null)
        {
            // Waits clip length plus padding; a 2 s clip with 0.5 gives 2.5 s. When Play returns
            // no audio object, only the padding is waited.
            _st_cliptime = audio.clipLength + waittime;
        }
        else
        {
            _st_cliptime = waittime;
        }
        yield return CoroutineCommon.Wait(_st_cliptime);
    }

    public void EventExecute(string key)
    {
        // A key missing from Events is logged and ignored instead of throwing.
        if (Events != null)
        {
            if (Events.ContainsKey(key))
            {
                Events[key]();
            }
            else
            {
                Debug.LogFormat("None Event: {0}", key);
            }
        }
    }

    #endregion

    #region セーブデータに登録
    /// <summary>
    /// セーブ情報をすべてクリアします(デバッグ用)
    /// </summary>
    public void Clear()
    {
        // Removes every Session value.
        Session.AllDelete();
    }

    public void SetOnFlag(string flagtag)
    {
        // The Flag methods write to Session; the Data methods below write 1 or 0 to PlayerPrefs
        // instead.
        Session.SetBool(flagtag, true);
    }

    public void SetOffFlag(string flagtag)
    {
        Session.SetBool(flagtag, false);
    }

    public void SetOnData(string flagtag)
    {
        PlayerPrefs.SetInt(flagtag, 1);
    }

    public void SetOffData(string flagtag)
    {
        PlayerPrefs.SetInt(flagtag, 0);
    }
    #endregion

    #region 便利メソッド
    /// <summary>
    /// 今選択しているアイテムと表示されているアイテムId判定
    /// </summary>
    /// <returns>The itemto up.</returns>
    /// <param name="selectitem">Selectedtag.</param>
    /// <param name="upobj">Uitag.</param>
    public bool IsItemtoUp(string selectitem, string upobj)
    {
        // True only when the selected item and the shown close-up both match.
        return GetItem.SelectedItem == selectitem && GetUpScreen.GetUpObjTag == upobj;
    }

    /// <summary>
    /// 宝箱を開けた時と引き出しを開けた時専用のサウンド処理
    /// </summary>
    /// <param name="isshelf">If set to <c>true</c> isshelf.</param>
    public void ShelfToDrawerSound(bool isshelf)
    {
        // True selects the shelf_box_open sound, false the drawer sound.
        var audiotag = string.Empty;
        if (isshelf)
        {
            audiotag = "shelf_box_open";
        }
        else
        {
            audiotag = "drawer";
        }

        AudioController.Play(audiotag);
    }
    #endregion

    #region 移動Button用
    /// <summary>
    /// Each move button passes the same tag as level and stage tag, and does nothing while a move
    /// is running.
    /// </summary>
    public void OnBg01Move()
    {
        BgMove("さくらの部屋", "さくらの部屋");
    }

    public void OnBg02Move()
    {

        BgMove("廊下_南", "廊下_南");
    }

    public void OnBg03Move()
    {
        BgMove("広間", "広間");
    }

    public void OnBg04Move()
    {
        BgMove("土間", "土間");
    }

    public void OnBg05Move()
    {
        BgMove("庭", "庭");
    }

    public void OnBg06Move()
    {

        BgMove("廊下_北", "廊下_北");
    }

    public void OnBg07Move()
    {
        BgMove("玄関", "玄関");
    }

    public void OnBg08Move()
    {
        BgMove("裏門", "裏門");
    }
    #endregion

    public void VoidMethod()
    {
    }
}
