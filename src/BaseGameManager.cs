/*
 * Runs one stage scene of an escape game. Start loads the UI, OtherUI and SoundControl scenes
 * additively, then IInit finds the child components and UI roots, passes this singleton to their
 * Init methods and wires their callbacks back here. IFadeEnd sets IsInit once the opening fade
 * ends, and only then does Update forward input. While the stage runs, the class holds the
 * zoomed-background state (IsBgUp, StageTag, the bgtags stack, nowbgup and upframe), which BgUp
 * pushes and OnBgUpClose, BgUpClose and AllBgUpClose unwind. EventLock toggles colliders and
 * toolbar buttons around fades and text, and ad banners are swapped alongside view changes unless
 * the remove-ads flag is set.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using UI;
using EscapeSystem;
using GameExtention;
using Act;

/// <summary>
/// Other code reaches the running manager through Singleton&lt;BaseGameManager&gt;.Instance, and
/// IInit hands that same instance to every child Init.
/// </summary>
public class BaseGameManager : Singleton<BaseGameManager>
{
    /// <summary>
    /// Becomes true only at the end of IFadeEnd; Update and OnApplicationPause do nothing until
    /// then.
    /// </summary>
    public bool IsInit { get; private set; }
    public UIManager GetUIManager { get; private set; }
    public CameraController GetCameraCon { get; private set; }
    public InputEventTrigger GetInputEvent { get; private set; }
    public BgObjManager GetBgObj { get; private set; }
    public UpScreenManager GetUpScreen { get; private set; }
    public ItemManager GetItem { get; private set; }
    protected ObjReferenceGroup GetObjReference { get; private set; }
    public UIStageClear GetClear { get; private set; }
    /// <summary>
    /// Guards OnApplicationPause so the same pause or resume is handled only once.
    /// </summary>
    public bool IsPause { get; private set; }

    public bool IsCleared { get; protected set; }
    /// <summary>
    /// Optional coroutine that IEscapeDoorOpen runs to completion before the door opens; nothing in
    /// this class assigns it.
    /// </summary>
    protected IEnumerator escapedoor_event;
    protected EscapeSystem.ObjReference.EscapeDoor GetEscapeDoor { get; private set; }
    public UITextWindow GetTextWindow { get; private set; }
    /// <summary>
    /// Stage id read from the active scene id using the "stage_" prefix; the *_Stage text helpers
    /// and GetItemSeif use it as the level tag.
    /// </summary>
    protected string st_leveltag;
    protected bool clearanima;
    public UIToolBar GetToolBar { get; private set; }
    public UIMenu GetMenu { get; private set; }
    public UIHint GetHint { get; private set; }
    /// <summary>
    /// Random value between the two comma-separated numbers of ActData "fadetime"; "0.5,1.5" gives
    /// a value from 0.5 to 1.5.
    /// </summary>
    protected float fadetime;
    public float bgheight { get; private set; }
    /// <summary>
    /// Set when a close-up opens and cleared when every close-up has closed.
    /// </summary>
    bool isup;
    bool issave;


    public delegate void BgEvent(string bgtag);
    /// <summary>
    /// OnBgShowEvent fires from _BgShow with the new tag, OnBgCloseEvent from OnBgUpClose and
    /// BgUpClose with the closing tag, and OnAllBgCloseEvent from AllBgUpClose.
    /// </summary>
    public event BgEvent OnBgShowEvent, OnBgCloseEvent, OnAllBgCloseEvent;
    /// <summary>
    /// Raised at the end of IBgMove with the toolbar's current background tag label.
    /// </summary>
    public event System.Action<string> OnFadeMove;
    public UICharaSwitchButton GetCharaSwitch { get; private set; }
    public StageBehavior stagebehavior { get; private set; }

    /// <summary>
    /// Saves and clears shared state first, then detaches from the close-up screen so it cannot
    /// call back into this destroyed object, and resets SoundControl's events.
    /// </summary>
    void OnDestroy()
    {
        FinishProcessing();
        if (GetUpScreen != null)
        {
            GetUpScreen.OnAllClose -= UpAllCloseEvent;
        }
        if (Singleton<SoundControl>.Instance != null)
        {
            Singleton<SoundControl>.Instance.EventInit();
        }
    }
    /// <summary>
    /// Saves, drops every subscriber to the three background events, deletes all Session data, then
    /// forces a garbage collection and unloads unused assets. OnDestroy and IDustClean both call
    /// it.
    /// </summary>
    void FinishProcessing()
    {
        Save();
        OnBgShowEvent = null;
        OnBgCloseEvent = null;
        OnAllBgCloseEvent = null;
        Session.AllDelete();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// The scenes must finish loading before IInit looks up their root objects. The SoundControl
    /// scene is unloaded again if it has no SoundControl root.
    /// </summary>
    IEnumerator Start()
    {
        if (AdExtension.Singleton<AdManager>.Instance != null && !IAPExtention.GetRemoveAdsFlug())
        {
            AdExtension.Singleton<AdManager>.Instance.Init();
            AdExtension.Singleton<AdManager>.Instance.BannerShow(new string[] { "上段バナー" });
            AdExtension.Singleton<AdManager>.Instance.BannerShow(new string[] { "下段バナー" });
        }
        yield return SceneMerge.AddLoadSceneAsync("UI");
        yield return SceneMerge.AddLoadSceneAsync("OtherUI");
        yield return SceneMerge.AddLoadSceneAsync("SoundControl");
        SoundControl svcon = SceneMerge.GetSceneRootObject<SoundControl>("SoundControl");
        if (svcon == null)
        {
            yield return SceneMerge.UnloadSceneAsync("SoundControl");
        }
        yield return StartCoroutine(IInit());
        yield return StartCoroutine(IFadeEnd());
        // The bottom bar is switched only after the fade has finished and init is complete.
        GetUIManager.ToolBar.BottombarActiveSwitch();
    }
    /// <summary>
    /// Input is polled only after init, and never while a camera fade is running, so taps made
    /// during a transition are ignored.
    /// </summary>
    protected virtual void Update()
    {
        if (!IsInit)
        {
            return;
        }
        if (!CameraFade.IsActive)
        {
            GetInputEvent.InputUpdate();
        }
    }
    /// <summary>
    /// Finds components with includeInactive set to true, so inactive children are found too. The
    /// background manager's init coroutine is awaited before the UI roots are looked up.
    /// </summary>
    protected virtual IEnumerator IInit()
    {
        GetCameraCon = transform.GetComponentInChildren<CameraController>(true);
        if (GetCameraCon != null)
        {
            GetCameraCon.Init();
        }
        GetBgObj = transform.GetComponentInChildren<BgObjManager>(true);
        if (GetBgObj != null)
        {
            yield return StartCoroutine(GetBgObj.Init());
        }
        GetUpScreen = transform.GetComponentInChildren<UpScreenManager>(true);

        GetUIManager = SceneMerge.GetSceneRootObject<UIManager>("UI");
        if (GetUIManager != null)
        {
            // The toolbar's background-move callback and its Home button are routed back to
            // BgMovedEvent and OnMenu.
            GetUIManager.Init(Singleton<BaseGameManager>.Instance);
            GetUIManager.ToolBar.SetBgMoveDelegate(BgMovedEvent);
            GetToolBar = GetUIManager.ToolBar;
            GetClear = GetUIManager.GetStageClear;
            GetMenu = GetUIManager.GetMenu;
            GetToolBar.Topbar.Home.SetEvent(OnMenu);
        }
        GetHint = SceneMerge.GetSceneRootObject<UIHint>("OtherUI");
        if (GetHint != null)
        {
            // Opening the hint silently closes any open text window and locks input. Closing it
            // unlocks input, bottom bar included.
            GetHint.OnShow += () =>
            {
                if (GetTextWindow != null && GetTextWindow.IsActive)
                {
                    GetTextWindow.OnClose_NoSound();
                }
                EventLock(true);
            };
            GetHint.OnClose += () =>
            {
                EventLock(false, true);
            };
            GetHint.Init();
            if (GetToolBar != null)
            {
                GetToolBar.Topbar.hint_button.AddEvent(GetHint.Show);
            }
        }
        if (GetUpScreen != null)
        {
            GetUpScreen.Init(Singleton<BaseGameManager>.Instance);
        }
        GetInputEvent = transform.GetComponentInChildren<InputEventTrigger>(true);
        if (GetInputEvent != null)
        {
            GetInputEvent.Init(Singleton<BaseGameManager>.Instance);
        }
        GetItem = transform.GetComponentInChildren<ItemManager>(true);
        if (GetItem != null)
        {
            GetItem.Init(Singleton<BaseGameManager>.Instance, ItemUpEvent);
        }
        GetEscapeDoor = transform.GetComponentInChildren<EscapeSystem.ObjReference.EscapeDoor>(true);
        if (GetEscapeDoor != null)
        {
            GetEscapeDoor.Init(Singleton<BaseGameManager>.Instance);
        }
        // Every SaveDataToObj under this object, inactive ones too, applies its data before
        // GameInit runs.
        SaveDataToObj[] saveobj = transform.GetComponentsInChildren<SaveDataToObj>(true);
        for (int i = 0; i < saveobj.Length; ++i)
        {
            saveobj[i].DataSet();
        }
        // GameInit uses GetUpScreen, GetUIManager and GetBgObj without null checks, so it relies
        // on the lookups above having found them.
        GameInit();
        yield return null;
    }
    /// <summary>
    /// If the fade is locked, releases the lock and waits until the fade stops; otherwise IsInit is
    /// set at once.
    /// </summary>
    protected virtual IEnumerator IFadeEnd()
    {
        if (CameraFade.IsFadeLock)
        {
            CameraFade.IsFadeLock = false;
            yield return new WaitWhile(() => CameraFade.IsActive);
        }
        IsInit = true;
    }

    /// <summary>
    /// On pause, saves and pauses all audio. On resume, shows an interstitial ad unless the stage
    /// is cleared or ads are removed; if the hint or menu is open, it only resets
    /// AdInterstitial.IsExclusion instead. Audio resumes in both cases.
    /// </summary>
    protected virtual void OnApplicationPause(bool pauseStatus)
    {
        if (!IsInit)
        {
            return;
        }
        if (pauseStatus)
        {
            if (!IsPause)
            {
                IsPause = true;
                Save();
                AudioController.PauseMusic();
                AudioController.PauseAll();
            }
        }
        else
        {
            if (IsPause)
            {
                IsPause = false;
                issave = false;
                if (AdExtension.Singleton<AdInterstitial>.Instance != null && !IsCleared && !IAPExtention.GetRemoveAdsFlug())
                {
                    if (GetHint.IsActive || GetUIManager.GetMenu.IsActive)
                    {
                        if (AdInterstitial.IsExclusion)
                        {
                            AdInterstitial.IsExclusion = false;
                        }
                    }
                    else
                    {
                        AdExtension.Singleton<AdInterstitial>.Instance.InterstitialShow();
                    }
                }
                AudioController.UnpauseMusic();
                AudioController.UnpauseAll();
            }
        }
    }
    void OnApplicationQuit()
    {
        Save();
    }
    /// <summary>
    /// Runs at the end of IInit, once every component reference has been set.
    /// </summary>
    void GameInit()
    {
        issave = false;
        GetUpScreen.OnShow = UpShowEvent;
        GetUpScreen.OnUpCloseEvent = UpCloseEvent;
        GetUpScreen.OnAllClose += UpAllCloseEvent;
        GetTextWindow = GetUIManager.GetComponentInChildren<UITextWindow>();
        GetCharaSwitch = GetUIManager.GetComponentInChildren<UICharaSwitchButton>(true);
        if (GetCharaSwitch != null)
        {
            GetCharaSwitch.buttonevent += GetTextWindow.SerifLabelChange;
        }
        st_leveltag = SceneMerge.GetActiveSceneID("stage_");
        upframe = GetBgObj.GetUpFrame;
        GetUIManager.ToolBar.SetBgUpCloseEvent(OnBgUpClose);
        // Clear animation is on only when the ActData value equals "on" exactly.
        clearanima = ActData.GetString("clearanima") == "on";
        // Expects two comma-separated numbers. A part that fails to parse becomes 0, so "x,2"
        // gives Range(0, 2).
        string[] strs = ActData.GetString("fadetime").Split(',');
        float time1 = 0f, time2 = 0f;
        float.TryParse(strs[0], out time1);
        float.TryParse(strs[1], out time2);
        fadetime = UnityEngine.Random.Range(time1, time2);
        if (Singleton<SoundControl>.Instance != null && GetMenu!=null)
        {
            // The menu's option panel hides whenever SoundControl raises OnHide.
            Singleton<SoundControl>.Instance.OnHide += GetMenu.OptionHide;
        }
        stagebehavior = gameObject.GetComponentInChildren<StageBehavior>();
    }
    protected virtual void OnMenu()
    {
        GetUIManager.GetMenu.OnMenu();
    }
    /// <summary>
    /// While a close-up is open, the back button is hidden.
    /// </summary>
    protected virtual void UpShowEvent()
    {
        if (!isup)
        {
            isup = true;
        }
        if (GetUIManager.ToolBar.Bottombar.back.IsActive)
        {
            GetUIManager.ToolBar.Bottombar.back.IsActive = false;
        }
    }
    protected virtual void UpCloseEvent(string upobjtag)
    {
    }
    /// <summary>
    /// The back button returns only when no zoomed background is up and IsBackHide is false for the
    /// current background tag.
    /// </summary>
    protected virtual void UpAllCloseEvent()
    {
        isup = false;
        if (!IsBgUp && !IsBackHide(GetBgObj.GetBgTag))
        {
            GetUIManager.ToolBar.Bottombar.back.IsActive = true;
        }
    }
    protected void OnBgMove(int nowbgid)
    {
        StartCoroutine(IBgMove(nowbgid));
    }
    /// <summary>
    /// Locks input, plays the move sound and fades for a quarter of its clip length (the 0.25 s
    /// fallback gives 0.0625 s). Inside the fade callback it activates the new group and updates
    /// the location, then waits one frame before unlocking and raising OnFadeMove.
    /// </summary>
    IEnumerator IBgMove(int nowbgid)
    {
        string sessiontag = PublicMethod.StringBuild("移動量_", GetBgObj.GetStageTag(nowbgid));
        EventLock(true);
        CameraFade.IsLoadingTextShow = false;
        AudioObject audioclip = AudioController.Play("btn_move");
        float cliplength = audioclip != null ? audioclip.clipLength : 0.25f;
        yield return CameraFade.Trans(cliplength / 4f, 0f, () =>
        {
            GetBgObj.EventGroupActive(nowbgid);
            GetToolBar.SetLocation();
        });
        yield return null;
        EventLock(false, true);
        if (OnFadeMove != null)
        {
            OnFadeMove(GetToolBar.Topbar.BgTagLabel);
        }
    }
    public virtual void StageLeftMove(string bgtag)
    {
    }
    public virtual void StageRightMove(string bgtag)
    {
    }
    public virtual void BgMovedEvent(string bgtag)
    {
    }
    protected virtual void ItemUpEvent(string itemuptag)
    {
    }
    public virtual void UpScreenClose()
    {
        GetUpScreen.Close();
    }
    protected void ActiveChange(BgObjEvent defaultobj, BgObjEvent newobj)
    {
        defaultobj.IsActive = false;
        newobj.IsActive = true;
    }
    /// <summary>
    /// Hides all toolbars, locks background colliders and disables the close-up camera before the
    /// door coroutine starts.
    /// </summary>
    protected virtual void EscapeDoorOpen(bool isfirst = true)
    {
        GetUIManager.ToolBar.IsToolBarActive(ToolBarType.All, false);
        GetBgObj.IsCollLock = true;
        GetCameraCon.GetUpCamera.IsActive = false;
        StartCoroutine(IEscapeDoorOpen(isfirst));
    }
    IEnumerator IEscapeDoorOpen(bool isfirst)
    {
        if (escapedoor_event != null)
        {
            yield return StartCoroutine(escapedoor_event);
        }
        GetEscapeDoor.Open(isfirst);
    }
    /// <summary>
    /// Background colliders are touched only when no close-up is open. Toolbar visibility and
    /// colliders are set to the opposite of islock. Only one close button changes: UpClose when a
    /// close-up is open, otherwise BgUpClose when a background is zoomed.
    /// </summary>
    public void EventLock(ToolBarType toolbar, bool islock)
    {
        if (!GetUpScreen.IsUp)
        {
            GetBgObj.IsColl = islock;
        }
        GetUpScreen.IsCollLock = islock;
        GetTextWindow.IsLock = islock;
        GetUIManager.ToolBar.IsToolBarActive(toolbar, !islock);
        if (GetUpScreen.IsUp)
        {
            GetToolBar.Bottombar.UpClose.IsActive = !islock;
        }
        else if (IsBgUp)
        {
            GetUIManager.ToolBar.Bottombar.BgUpClose.IsActive = !islock;
        }
        GetUIManager.ToolBar.IsToolBarCollActive(toolbar, !islock);
        GetItem.IsItemColl(!islock);
    }
    /// <summary>
    /// Closes any open text window first. With isbottom true, the bottom bar and the relevant close
    /// button are hidden or shown. With false, the bottom bar stays visible and only its colliders
    /// change. The top bar only ever has its colliders changed here.
    /// </summary>
    public void EventLock(bool islock, bool isbottom)
    {
        if (GetTextWindow.IsActive)
        {
            GetTextWindow.OnClose_NoSound();
        }
        if (!GetUpScreen.IsUp)
        {
            GetBgObj.IsColl = islock;
        }
        GetUpScreen.IsCollLock = islock;
        if (isbottom)
        {
            if (GetUpScreen.IsUp)
            {
                GetUIManager.ToolBar.Bottombar.UpClose.IsActive = !islock;
            }
            else if (IsBgUp)
            {
                GetUIManager.ToolBar.Bottombar.BgUpClose.IsActive = !islock;
            }
            GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Bottom, !islock);
        }
        else
        {
            GetUIManager.ToolBar.IsToolBarCollActive(ToolBarType.Bottom, !islock);
        }
        GetUIManager.ToolBar.IsToolBarCollActive(ToolBarType.Top, !islock);
        GetItem.IsItemColl(!islock);
    }
    public void EventLock(bool islock)
    {
        EventLock(islock, true);
    }
    /// <summary>
    /// Waits one frame before unlocking.
    /// </summary>
    protected IEnumerator IEventLockRelease(bool isbottom)
    {
        yield return null;
        EventLock(false, isbottom);
    }
    protected IEnumerator IEventLockRelease()
    {
        yield return null;
        EventLock(false);
    }
    public void EventLockRelease()
    {
        // Runs through CoroutineCommon.Start rather than this component's StartCoroutine, and
        // always includes the bottom bar.
        CoroutineCommon.Start(IEventLockRelease(true));
    }
    /// <summary>
    /// Records the item as obtained for upobjtag, then opens the close-up with that same tag.
    /// </summary>
    public void DataSet(string itemname, string upobjtag)
    {
        GetItem.ItemGet(itemname, upobjtag, true);
        GetUpScreen.Show(upobjtag);
    }
    /// <summary>
    /// The text helpers pass level and call tags to the window and return its Coroutine so callers
    /// can yield on it. The _Stage variants use st_leveltag, and the _Common variants use the fixed
    /// common tag.
    /// </summary>
    public Coroutine TextWindowShow_Stage(string calltag)
    {
        return GetTextWindow.OnShow(st_leveltag, calltag);
    }
    public Coroutine TextWindowShow_Common(string calltag)
    {
        return GetTextWindow.OnShow("共通", calltag);
    }
    public Coroutine TextWindowShow(string leveltag, string calltag)
    {
        return GetTextWindow.OnShow(leveltag, calltag);
    }
    public Coroutine TextWindowShow(string leveltag, string calltag, bool issendbutton)
    {
        return GetTextWindow.OnShow(leveltag, calltag, issendbutton);
    }
    public Coroutine TextWindowShow(string leveltag, string calltag, float waittime)
    {
        return GetTextWindow.OnShow(leveltag, calltag, waittime);
    }
    public Coroutine TextWindowShow(bool isauto, string leveltag, string calltag)
    {
        return GetTextWindow.OnShow(isauto, leveltag, calltag);
    }
    public Coroutine TextWindowEventShow(string leveltag, string calltag)
    {
        return GetTextWindow.OnEventShow(leveltag, calltag);
    }
    public Coroutine TextWindowEventShow_Stage(string calltag)
    {
        return GetTextWindow.OnEventShow(st_leveltag, calltag);
    }
    public Coroutine TextWindowEventShow_Common(string calltag)
    {
        return GetTextWindow.OnEventShow("共通", calltag);
    }
    protected virtual void Save()
    {
    }
    /// <summary>
    /// Hides banners, then runs a one-second fade during which IFadeEvent calls the caller's action
    /// and tears down the close-ups and the object pool. After the fade it shows the rectangle ad.
    /// </summary>
    public virtual IEnumerator IStageClear(System.Action fadeevent)
    {
        if (AdExtension.Singleton<AdManager>.Instance != null && !IAPExtention.GetRemoveAdsFlug())
        {
            AdExtension.Singleton<AdManager>.Instance.BannerHide();
        }
        CameraFade.IsLoadingTextShow = false;
        yield return CameraFade.Trans(1f, string.Empty, IFadeEvent(fadeevent));
        if (AdExtension.Singleton<AdManager>.Instance != null&&!IAPExtention.GetRemoveAdsFlug())
        {
            AdExtension.Singleton<AdManager>.Instance.BannerHide();
            AdExtension.Singleton<AdManager>.Instance.RectangleShow("レクタングル");
        }
    }
    /// <summary>
    /// Sets IsCleared first, so the later ad checks that test it skip their banner swaps. It then
    /// destroys the backgrounds, the close-ups and the pool, and finishes with FinishProcessing.
    /// </summary>
    public IEnumerator IDustClean()
    {
        IsCleared = true;
        bgtags.TrimExcess();
        yield return GetBgObj.IClean();
        yield return GetUpScreen.IDestroy();
        yield return Singleton<ObjectPool>.Instance.IAllRemove();
        FinishProcessing();
        yield return null;
    }
    /// <summary>
    /// The action runs only after the full cleanup plus one more frame.
    /// </summary>
    public IEnumerator IDustClean(System.Action action)
    {
        yield return IDustClean();
        yield return null;
        if (action != null)
        {
            action();
        }
    }
    IEnumerator IFadeEvent(System.Action fadeevent)
    {
        if (fadeevent != null)
        {
            fadeevent();
        }
        yield return GetUpScreen.IDestroy();
        yield return Singleton<ObjectPool>.Instance.IAllRemove();
        bgtags.TrimExcess();
        if (AdExtension.Singleton<AdManager>.Instance != null && !IAPExtention.GetRemoveAdsFlug())
        {
            AdExtension.Singleton<AdManager>.Instance.BannerHide();
        }
    }
    public void StageActiveChange(string location, string stagetag)
    {
        GetBgObj.ActiveStage(location, stagetag);
        GetUIManager.ToolBar.MovedLocation(location);
        GetUIManager.ToolBar.Topbar.BgNameLabel = GetBgObj.GetLocationName;
    }
    /// <summary>
    /// Changes only item colliders, bottom-bar visibility and top-bar colliders; background
    /// colliders are left as they are.
    /// </summary>
    public void ButtonLock(bool islock)
    {
        GetItem.IsItemColl(!islock);
        GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Bottom, !islock);
        GetUIManager.ToolBar.IsToolBarCollActive(ToolBarType.Top, !islock);
    }
    /// <summary>
    /// The toolbar location comes from the tag the background manager ends up on. The BGM changes
    /// only when a StageBehavior was found in GameInit.
    /// </summary>
    public void BgMove(string stagetag, string bgtag)
    {
        GetBgObj.ActiveStage(stagetag, bgtag);
        GetUIManager.ToolBar.MovedLocation(GetBgObj.GetBgTag);
        GetUIManager.ToolBar.BottombarActiveSwitch();
        if(stagebehavior!=null)
        {
            stagebehavior.BGMChange(bgtag);
        }
    }
    /// <summary>
    /// True only when the selected item and the open close-up tag both match.
    /// </summary>
    public bool IsItemSynthesis(string itemtag, string uptag)
    {
        return GetItem.SelectedItem == itemtag && GetUpScreen.GetUpObjTag == uptag;
    }
    /// <summary>
    /// History of zoomed tags. Example: BgUp("A") then BgUp("B") pushes "A"; one OnBgUpClose pops
    /// "A" and reshows it; a second one finds the stack empty and calls BgUpClose.
    /// </summary>
    StackString bgtags = new StackString();
    public bool IsBgUp { get; private set; }
    public string StageTag { get; private set; }
    [HideInInspector]
    public BgObjEvent upframe;
    BgObjGroup nowbgup;
    public void BgUp(string stagetag)
    {
        BgUp(stagetag, true);
    }
    public void BgUp(string stagetag, bool isevent)
    {
        // The Contains check keeps any tag from appearing twice in the history.
        if (!string.IsNullOrEmpty(StageTag) && !bgtags.Contains(StageTag))
        {
            bgtags.Push(StageTag);
        }
        BgShow(stagetag, isevent);
        if (!IsBgUp)
        {
            IsBgUp = true;
        }
        GetToolBar.Bottombar.IsArrowActive(UIBottombar.ArrowType.All, false);
        GetToolBar.Bottombar.BgUpClose.IsActive = true;
        // Swaps the lower banner tag for the zoomed-view banner tag; BgUpClose and AllBgUpClose
        // swap them back.
        if (AdExtension.Singleton<AdManager>.Instance != null && !IsCleared && !IAPExtention.GetRemoveAdsFlug())
        {
            AdExtension.Singleton<AdManager>.Instance.BannerHide(new string[]{"下段バナー"});
            AdExtension.Singleton<AdManager>.Instance.BannerShow(new string[]{"下段バナーUP"});
        }
    }
    /// <summary>
    /// With history, rebuilds the stack without every occurrence of stagetag. With no history, and
    /// only if that tag is the current zoom, it ends the zoom outright without raising events,
    /// swapping banners or restoring arrows.
    /// </summary>
    public void BgUpRemove(string stagetag)
    {
        if (bgtags.Count >= 1)
        {
            StackString tmp = new StackString();
            foreach (string tag in System.Linq.Enumerable.Reverse(bgtags))
            {
                if (tag != stagetag)
                {
                    tmp.Push(tag);
                }
            }
            bgtags.Clear();
            bgtags = tmp;
        }
        else if (nowbgup != null && nowbgup.Tag == stagetag)
        {
            StageTag = string.Empty;
            GetBgObj.LocationHide("アップ", stagetag);
            nowbgup = null;
            if (upframe.IsActive)
            {
                upframe.IsActive = false;
            }
            IsBgUp = false;
            bgtags.Clear();
            GetToolBar.Bottombar.BgUpClose.IsActive = false;
        }
    }
    /// <summary>
    /// Clears the history and the current tag before zooming, so BgUp pushes nothing and the new
    /// view starts with an empty stack.
    /// </summary>
    public void SelectBgShow(string stagetag)
    {
        StageTag = string.Empty;
        bgtags.Clear();
        GetBgObj.LocationHide("アップ", stagetag);
        BgUp(stagetag);
    }
    void BgShow(string stagetag)
    {
        BgShow(stagetag, true);
    }
    void BgShow(string stagetag, bool isevent)
    {
        _BgShow(stagetag, isevent);
    }
    /// <summary>
    /// Hides the back button and the text window, makes sure the frame is visible, records the tag,
    /// shows the zoom and caches NowBgUp, then raises OnBgShowEvent.
    /// </summary>
    void _BgShow(string stagetag, bool isevent)
    {
        if (GetUIManager.ToolBar.Bottombar.back.IsActive)
        {
            GetUIManager.ToolBar.Bottombar.back.IsActive = false;
        }
        if (GetTextWindow.IsActive)
        {
            GetTextWindow.OnClose_NoSound();
        }
        if (!upframe.IsActive)
        {
            upframe.IsActive = true;
        }
        StageTag = stagetag;
        GetBgObj.BgUpShow(stagetag, isevent);
        nowbgup = GetBgObj.NowBgUp;
        if (OnBgShowEvent != null)
        {
            OnBgShowEvent(stagetag);
        }
    }
    /// <summary>
    /// With history, raises OnBgCloseEvent for the closing tag before StageTag changes, then pops
    /// and reshows the previous tag with isevent false. With an empty stack it closes the zoom
    /// fully.
    /// </summary>
    public void OnBgUpClose()
    {
        if (bgtags.Count >= 1)
        {
            if (bgtags.Count == 0)
            {
                BgUpClose();
            }
            else
            {
                if (GetTextWindow.IsActive)
                {
                    GetTextWindow.OnClose_NoSound();
                }
                GetBgObj.LocationHide("アップ", StageTag);
                if (OnBgCloseEvent != null)
                {
                    OnBgCloseEvent(StageTag);
                }
                string tmp = bgtags.Pop();
                StageTag = tmp;
                GetBgObj.BgUpShow(tmp, false);
                nowbgup = GetBgObj.NowBgUp;
            }
        }
        else
        {
            BgUpClose();
        }
    }
    /// <summary>
    /// Full exit from the zoom. Arrows are restored when the toolbar has an arrow action type;
    /// otherwise the subclass's MoveButtonSwitch decides. Banners are swapped back, and the back
    /// button shows when no close-up is open and IsBackHide is false.
    /// </summary>
    void BgUpClose()
    {
        if (GetTextWindow.IsActive)
        {
            GetTextWindow.OnClose_NoSound();
        }
        if (OnBgCloseEvent != null)
        {
            OnBgCloseEvent(StageTag);
        }
        GetBgObj.LocationHide("アップ", StageTag);
        StageTag = string.Empty;
        nowbgup = null;
        if (upframe.IsActive)
        {
            upframe.IsActive = false;
        }
        IsBgUp = false;
        bgtags.Clear();
        GetToolBar.Bottombar.BgUpClose.IsActive = false;
        if (GetToolBar.GetArrowActionType != ArrowActionType.None)
        {
            GetToolBar.Bottombar.IsArrowActive(UIBottombar.ArrowType.All, true);
            GetToolBar.BottombarActiveSwitch();
        }
        else
        {
            MoveButtonSwitch();
        }
        if (AdExtension.Singleton<AdManager>.Instance != null && !IsCleared && !IAPExtention.GetRemoveAdsFlug())
        {
            AdExtension.Singleton<AdManager>.Instance.BannerHide(new string[]{"下段バナーUP"});
            AdExtension.Singleton<AdManager>.Instance.BannerShow(new string[]{"下段バナー"});
        }
        if (!GetUpScreen.IsUp && !IsBackHide(GetBgObj.GetBgTag))
        {
            GetUIManager.ToolBar.Bottombar.back.IsActive = true;
        }
    }
    /// <summary>
    /// Does the same as BgUpClose, except that it raises OnAllBgCloseEvent instead of
    /// OnBgCloseEvent.
    /// </summary>
    public void AllBgUpClose()
    {
        if (GetTextWindow.IsActive)
        {
            GetTextWindow.OnClose_NoSound();
        }
        if (OnAllBgCloseEvent != null)
        {
            OnAllBgCloseEvent(StageTag);
        }
        GetBgObj.LocationHide("アップ", StageTag);
        StageTag = string.Empty;
        nowbgup = null;
        if (upframe.IsActive)
        {
            upframe.IsActive = false;
        }
        IsBgUp = false;
        bgtags.Clear();
        GetToolBar.Bottombar.BgUpClose.IsActive = false;
        if (GetToolBar.GetArrowActionType != ArrowActionType.None)
        {
            GetToolBar.Bottombar.IsArrowActive(UIBottombar.ArrowType.All, true);
            GetToolBar.BottombarActiveSwitch();
        }
        else
        {
            MoveButtonSwitch();
        }
        if (AdExtension.Singleton<AdManager>.Instance != null && !IsCleared && !IAPExtention.GetRemoveAdsFlug())
        {
            AdExtension.Singleton<AdManager>.Instance.BannerHide(new string[]{"下段バナーUP"});
            AdExtension.Singleton<AdManager>.Instance.BannerShow(new string[]{"下段バナー"});
        }
        if (!GetUpScreen.IsUp && !IsBackHide(GetBgObj.GetBgTag))
        {
            GetUIManager.ToolBar.Bottombar.back.IsActive = true;
        }
    }
    /// <summary>
    /// Acts only while a background is zoomed. When isupshow is true it hides the zoomed group and
    /// the frame. When false it reshows the zoom through BgShow, which also raises OnBgShowEvent
    /// and turns the frame back on.
    /// </summary>
    public void UpToBgUpSwicth(bool isupshow)
    {
        if (nowbgup != null)
        {
            if (nowbgup.CacheGameObject.IsActive() == isupshow)
            {
                if (isupshow)
                {
                    nowbgup.CacheGameObject.SetActive(false);
                }
                else
                {
                    BgShow(StageTag);
                }
            }
            if (upframe.IsActive == isupshow)
            {
                upframe.IsActive = !isupshow;
            }
        }
    }
    /// <summary>
    /// Locks input again after closing everything, because those closes can re-enable buttons.
    /// Random.Range(1, 3) on ints yields 1 or 2.
    /// </summary>
    protected virtual IEnumerator IGetItemEvent()
    {
        EventLock(true);
        GetUpScreen.AllClose(false);
        AllBgUpClose();
        EventLock(true);
        string calltag = PublicMethod.StringBuild("アイテム入手時_", UnityEngine.Random.Range(1, 3));
        yield return TextWindowEventShow("共通", calltag);
        EventLock(false, true);
    }
    protected void GetItemSeif(string savetag)
    {
        GetItemSeif(savetag, null);
    }
    protected void GetItemSeif(string savetag, string calltag)
    {
        if (!Session.GetBool(savetag))
        {
            Session.SetBool(savetag, true);
            GetUpScreen.AllClose(false);
            AllBgUpClose();
            string leveltag = string.Empty;
            if (string.IsNullOrEmpty(calltag))
            {
                leveltag = "共通";
                calltag = PublicMethod.StringBuild("アイテム入手時_", UnityEngine.Random.Range(1, 3));
            }
            else
            {
                leveltag = st_leveltag;
            }
            TextWindowShow(leveltag, calltag);
        }
    }
    /// <summary>
    /// Picks the correct or wrong prefix and adds 1 or 2 at random.
    /// </summary>
    protected IEnumerator IInputSerif(bool issuccess)
    {
        string calltag = issuccess ? "入力_正解_" : "入力_間違う_";
        calltag = PublicMethod.StringBuild(calltag, UnityEngine.Random.Range(1, 3));
        yield return TextWindowEventShow("共通", calltag);
    }

    protected virtual void MoveButtonSwitch()
    {
    }
    /// <summary>
    /// True for any tag other than the five listed literals, so the back button can appear only on
    /// those five.
    /// </summary>
    public bool IsBackHide(string stagetag)
    {
        return stagetag != "廊下_南" && stagetag != "広間" && stagetag != "庭" && stagetag != "廊下_北" && stagetag != "裏門";
    }
    /// <summary>
    /// Both arrow checks always return true, so ArrowButtonSwitch always hides both arrows.
    /// </summary>
    public bool IsLeftArrowHide(string stagetag)
    {
        return true;
    }
    public bool IsRightArrowHide(string stagetag)
    {
        return true;
    }
    public void ArrowButtonSwitch()
    {
        GetToolBar.Bottombar.LeftArrow.IsActive = !IsLeftArrowHide(GetBgObj.GetBgTag);
        GetToolBar.Bottombar.RightArrow.IsActive = !IsRightArrowHide(GetBgObj.GetBgTag);
    }
    public void VoidMethod()
    {
    }
}
