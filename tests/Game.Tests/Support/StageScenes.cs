/*
 * Registers builders for "UI", "OtherUI", "SoundControl" and one stage scene with UnityHost, so
 * loading a scene creates its objects in code and fills their private serialized fields by name.
 * One instance is shared by all four builders, and its public fields are rebound on each load.
 * Texts and item sprite names can be given before boot; the UI build consumes them. Boot and
 * RunSending step frames while pressing the text window's send button. The tap helpers turn a
 * component's world position into a screen point through the matching camera and feed touches over
 * three frames.
 */
using System;
using System.Collections.Generic;
using EscapeSystem;
using GameExtention;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>
    /// Builds what the scenes "UI", "OtherUI", "SoundControl" and a stage scene "StageNN" hold, as their scene files
    /// would, and registers them. The stage's own objects (rooms, background objects, close-ups, locks) and fields are
    /// added by the test in the <see cref="BuildStage"/> hook (it runs inside the stage's build, after the skeleton);
    /// <see cref="BuildUI"/> does the same for "UI". The fields below point at the objects of the latest load.
    /// Cameras: background at (0,0), up-screen at (100,0), UI at (-100,0); each shows 12.8 x 7.2 world units.
    /// UI layout (UI camera space): top bar y 3.3, bottom bar y -3.3, text window send button y -2.4; the middle of the
    /// screen is free for background taps.
    /// </summary>
    public class StageScenes
    {
        /// <summary>
        /// The input masks below are built as 1 &lt;&lt; layer; for example BgLayer 8 gives mask
        /// 256.
        /// </summary>
        public const int UILayer = 5, BgLayer = 8, UpLayer = 9;
        /// <summary>
        /// The cameras sit 100 units apart on x, so each orthographic view, 6.4 units half-wide,
        /// never reaches another camera's objects.
        /// </summary>
        public static readonly Vector3 BgCamPos = new Vector3(0, 0, -10), UpCamPos = new Vector3(100, 0, -10), UICamPos = new Vector3(-100, 0, -10);

        public readonly string Stage;
        public readonly Type ManagerType;
        /// <summary>
        /// Both hooks run at the end of their scene builds, so they see every field of that load
        /// already set.
        /// </summary>
        public Action<StageScenes> BuildStage, BuildUI;
        /// <summary>
        /// ItemBoxCount is read when "UI" builds, so a change affects only later loads.
        /// </summary>
        public int ItemBoxCount = 8;
        /// <summary>
        /// When false, the stage scene gets neither GameAd nor AdInterstitial, and Ad stays unset.
        /// </summary>
        public bool WithAds = true;
        public readonly TextDataAsset Texts;
        /// <summary>
        /// Sprite names are kept here so each UI build can add them to its own new atlas.
        /// </summary>
        readonly List<string> itemNames = new List<string>();

        // "UI"
        public UIManager UI; public UIToolBar ToolBar; public UITopbar Topbar; public UIBottombar Bottombar;
        public UITextWindow TextWindow; public UIMenu Menu; public UIStageClear Clear; public UICharaSwitchButton CharaSwitch;
        public UIMenuNumber MenuNumber; public UIAtlas ItemAtlas; public Camera UICam;
        public List<ItemBox> ItemBoxes = new List<ItemBox>();
        public UIButtonObj Back;
        // "OtherUI", "SoundControl"
        public UIHint Hint; public SoundControl Sound;
        // the stage
        public BaseGameManager Manager; public StageBehavior Behavior; public CameraController Cameras; public Camera BgCam, UpCam;
        public BgObjManager Bg; public BgObjEvent UpFrame; public UpScreenManager Up; public InputEventTrigger Input;
        public ItemManager Items; public ObjectPool Pool; public CameraFade Fade; public SceneMerge Merge; public SceneData Scenes;
        public GameAd Ad;

        /// <summary>
        /// The same instance serves all four builders, and the returned object is how tests reach
        /// each load's objects.
        /// </summary>
        public static StageScenes Register(string stage, Type managerType, Action<StageScenes> buildStage = null)
        {
            var s = new StageScenes(stage, managerType) { BuildStage = buildStage };
            UnityHost.RegisterScene("UI", s.BuildUIScene);
            UnityHost.RegisterScene("OtherUI", s.BuildOtherUI);
            UnityHost.RegisterScene("SoundControl", s.BuildSoundControl);
            UnityHost.RegisterScene(stage, s.BuildStageScene);
            return s;
        }

        StageScenes(string stage, Type managerType)
        {
            Stage = stage;
            ManagerType = managerType;
            if (Environment.GetEnvironmentVariable("GAME_SERVER_URL") == null)
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9/"); // hints: no server, refused at once
            // Texts is created once per instance and handed to the text window of every UI build.
            // It starts with a common fallback line.
            Texts = ScriptableObject.CreateInstance<TextDataAsset>();
            Text("共通", "テキストデータなし", "(no text)");
        }

        /// <summary>The stage's text level ("stage_1" for Stage01).</summary>
        public string StageLevel => "stage_" + int.Parse(Stage.Replace("Stage", ""));

        /// <summary>Boots the stage as the first scene and runs until its manager IsInit, sending every text line on the way.</summary>
        public bool Boot(float maxSeconds = 30f)
        {
            UnityHost.Boot(Stage);
            // Manager is null until the stage scene has built, so the condition guards it before
            // reading IsInit.
            return RunSending(() => Manager != null && Manager.IsInit, maxSeconds);
        }

        /// <summary>Runs frames until the condition holds, pressing the text window's send button whenever a line waits.</summary>
        public bool RunSending(Func<bool> until, float maxSeconds = 30f) => UnityHost.RunUntil(() =>
        {
            // The send button is pressed only while the window is active, waiting and its collider
            // is on. until is tested after the press in the same frame.
            if (TextWindow != null && TextWindow.IsActive && TextWindow.IsWait && TextWindow.IsSendButtonColl) TextWindow.OnSend();
            return until();
        }, maxSeconds);

        // ---------- texts and items

        public void Text(string level, string call, params string[] lines)
        {
            // The private list is reached directly because GetLevelData only finds a level. A
            // missing level is added once; later calls append to it.
            var levels = UnityHost.GetField<List<TextDataAsset.LevelData>>(Texts, "leveldatas");
            var data = Texts.GetLevelData(level);
            if (data == null) levels.Add(data = new TextDataAsset.LevelData { leveltag = level });
            // A repeated call tag adds a second TextData under the same tag. Every string field of
            // each line is set to "" rather than left null.
            var text = new TextDataAsset.TextData { calltag = call };
            foreach (var line in lines)
                text.dataobjs.Add(new TextDataAsset.DataObj { charatag = "", charaname = "", facetag = "", point = "", text = line, options = new TextDataAsset.TextOption { colorcode = "", font = "" } });
            data.textdatas.Add(text);
        }

        /// <summary>
        /// For Stage "Stage01", StageLevel is "stage_1", because int.Parse drops the leading zero.
        /// A stage name without digits makes int.Parse throw.
        /// </summary>
        public void StageText(string call, params string[] lines) => Text(StageLevel, call, lines);

        /// <summary>Item sprite names the item atlas holds (ItemBox.SetItem needs them).</summary>
        public void ItemSprites(params string[] names)
        {
            // Names are always recorded, but they go into the atlas now only if a UI build exists.
            // Each sprite is recorded as 100 x 100.
            itemNames.AddRange(names);
            if (ItemAtlas != null) foreach (var n in names) ItemAtlas.spriteList.Add(new UISpriteData { name = n, width = 100, height = 100 });
        }

        // ---------- small makers

        public static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, int layer = 0)
        {
            // The layer is set on this object only, not on its children. SetParent with false
            // makes x, y and z local coordinates.
            var go = new GameObject(name) { layer = layer };
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        /// <summary>Adds a component and sets its serialized fields, given as name, value, name, value…</summary>
        public static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            // Fields are set after AddComponent, so any Awake that ran during AddComponent saw the
            // defaults.
            var c = go.AddComponent<T>();
            Set(c, fields);
            return c;
        }

        public static T Make<T>(string name, Transform parent, params object[] fields) where T : Component => Add<T>(Go(name, parent), fields);

        /// <summary>A sequence lock with its key buttons (sprite and collider each), as a stage's close-up holds it.</summary>
        public static CountLock KeyLock(string name, Transform parent, int keys)
        {
            // Keys are added in order Key0, Key1 and so on. Each key's ButtonSprite points at its
            // own renderer, collider and game object.
            var keylock = Make<CountLock>(name, parent);
            for (int i = 0; i < keys; i++)
            {
                var key = Go("Key" + i, keylock.transform);
                UnityHost.GetField<StageExtension.ButtonSpriteList>(keylock, "buttons").Add(Add<ButtonSprite>(key,
                    "render", Add<SpriteRenderer>(key), "coll2d", Add<BoxCollider2D>(key), "_self", key));
            }
            return keylock;
        }

        /// <summary>A text lock with its TextMesh buttons.</summary>
        public static Text3DLock TextLock(string name, Transform parent, int buttons, params object[] fields)
        {
            // The given fields go onto the lock before its buttons exist. Each button's TextMesh
            // sits on a sibling object under the lock, not on the button itself.
            var textlock = Make<Text3DLock>(name, parent, fields);
            for (int i = 0; i < buttons; i++)
                UnityHost.GetField<StageExtension.ButtonTextMeshList>(textlock, "buttons").Add(Make<ButtonTextMesh>("Button" + i,
                    textlock.transform, "textmesh", Make<TextMesh>("Text" + i, textlock.transform)));
            return textlock;
        }

        public static void Set(object target, params object[] fields)
        {
            // Fields are read as name and value pairs. An odd count makes fields[i + 1] throw
            // IndexOutOfRangeException on the last name.
            for (int i = 0; i < fields.Length; i += 2) UnityHost.SetField(target, (string)fields[i], fields[i + 1]);
        }

        /// <summary>A UI sprite with a collider on the UI layer, as the bars' buttons are.</summary>
        public static UI2DSprite Button(string name, Transform parent, float x, float y, float w = 0.8f, float h = 0.5f)
        {
            // Buttons go on the UI layer with a collider that defaults to 0.8 x 0.5 world units.
            var go = Go(name, parent, x, y, 0, UILayer);
            Add<BoxCollider2D>(go).size = new Vector2(w, h);
            return Add<UI2DSprite>(go);
        }

        /// <summary>Wires a listener into a serialized UnityEvent field, as the scene file would.</summary>
        public static void Wire(Component c, string eventField, UnityAction call) => UnityHost.GetField<UnityEvent>(c, eventField).AddPersistentListener(call);

        // ---------- stage content (call from BuildStage)

        /// <summary>A background group ("アップ" location = a close-up of the background), under BgObjManager.</summary>
        public BgObjGroup Room(string location, string tag, bool active = false)
        {
            // A group with the "アップ" location sits at z -2, nearer the background camera than
            // plain groups at z 0. Its Background child at local z 1 lies behind the group's
            // objects.
            var go = Go(tag, Bg.transform, 0, 0, location == "アップ" ? -2 : 0);
            var back = Add<SpriteRenderer>(Go("Background", go.transform, 0, 0, 1));
            var g = Add<BgObjGroup>(go, "_location", location, "_tag", tag, "background", back.transform, "background_sprite", back);
            go.SetActive(active);
            return g;
        }

        /// <summary>A tappable background object of a group (listed in the group, on the BgObj layer).</summary>
        public BgObjEvent BgObj(BgObjGroup room, string eventtag, float x = 0, float y = 0, float w = 1, float h = 1)
        {
            // The BgLayer falls within the InputEventTrigger's bgobjlayers and eventlayers masks.
            // The object is also appended to the room's EventList.
            var go = Go(eventtag, room.transform, x, y, 0, BgLayer);
            Add<SpriteRenderer>(go);
            Add<BoxCollider2D>(go).size = new Vector2(w, h);
            var ev = Add<BgObjEvent>(go, "eventtag", eventtag);
            room.EventList.Add(ev);
            return ev;
        }

        /// <summary>A close-up of the up-screen (found by UpScreenManager by its eventtag).</summary>
        public UpObjEvent CloseUp(string uptag)
        {
            // The close-up goes under UpScreenManager, which is placed at the up camera's x and y,
            // so it appears in UpCam.
            var ev = Add<UpObjEvent>(Go(uptag, Up.transform, 0, 0, 0, UpLayer), "eventtag", uptag);
            ev.eventtype = UpObjEvent.EventType.オブジェクト2D;
            return ev;
        }

        /// <summary>A tappable object in a close-up.</summary>
        public UpObjEvent UpObj(UpObjEvent closeup, string eventtag, float x = 0, float y = 0, float w = 1, float h = 1)
        {
            // A z of -1 puts the tappable object in front of its close-up.
            var go = Go(eventtag, closeup.transform, x, y, -1, UpLayer);
            Add<SpriteRenderer>(go);
            Add<BoxCollider2D>(go).size = new Vector2(w, h);
            var ev = Add<UpObjEvent>(go, "eventtag", eventtag);
            ev.eventtype = UpObjEvent.EventType.オブジェクト2D;
            return ev;
        }

        // ---------- taps

        public static void Finger(Vector2 screen, TouchPhase phase) => UnityEngine.Input.SetTouches(new Touch(screen, phase));

        /// <summary>A finger down, a frame, up, a frame, then a frame with no touch.</summary>
        public static void Tap(Vector2 screen)
        {
            // Removing all touches in the last step gives a frame with no finger, so the next Tap
            // begins cleanly.
            Finger(screen, TouchPhase.Began);
            UnityHost.Step();
            Finger(screen, TouchPhase.Ended);
            UnityHost.Step();
            UnityEngine.Input.SetTouches();
            UnityHost.Step();
        }

        /// <summary>
        /// WorldToScreenPoint returns a Vector3, and the conversion to Vector2 drops its depth.
        /// </summary>
        public Vector2 BgScreen(Component c) => BgCam.WorldToScreenPoint(c.transform.position);
        public Vector2 UpScreen(Component c) => UpCam.WorldToScreenPoint(c.transform.position);
        public Vector2 UIScreen(Component c) => UICam.WorldToScreenPoint(c.transform.position);
        public void TapBg(Component c) => Tap(BgScreen(c));
        public void TapUp(Component c) => Tap(UpScreen(c));

        // ---------- the scenes

        static Camera MakeCamera(string name, Transform parent, Vector3 pos)
        {
            var go = Go(name, parent, pos.x, pos.y, pos.z);
            var cam = Add<Camera>(go);
            // An orthographic size of 3.6 is half the height, so each camera shows 7.2 world units
            // vertically.
            cam.orthographicSize = 3.6f;
            return cam;
        }

        void BuildUIScene()
        {
            // The root sits at UICamPos with z 0, and the camera's local z of -10 places it at
            // UICamPos in world space.
            var root = Go("UI", null, UICamPos.x, UICamPos.y, 0, UILayer);
            Add<UIRoot>(root);
            UICam = MakeCamera("Camera", root.transform, new Vector3(0, 0, -10));
            Add<UICamera>(UICam.gameObject);
            ItemAtlas = Make<UIAtlas>("ItemAtlas", root.transform);
            // The list is cleared before the names are re-added, because ItemSprites appends them
            // to itemNames again. This fills this load's new atlas without duplicating names.
            var names = itemNames.ToArray();
            itemNames.Clear();
            ItemSprites(names);

            // tool bar: top bar (menu, select, hint, labels, item boxes), bottom bar (arrows, close buttons, back)
            var bottom = Go("Bottombar", null, 0, -3.3f, 0, UILayer); // made first: its anchor wakes before the tool bar moves it
            Add<UIAnchor>(bottom);
            var tb = Go("ToolBar", root.transform, 0, 0, 0, UILayer);
            bottom.transform.SetParent(tb.transform, false);
            Topbar = Add<UITopbar>(Go("Topbar", tb.transform, 0, 3.3f, 0, UILayer));
            var boxes = Go("ItemBox", Topbar.transform, 0, 0, 0, UILayer);
            // The three ButtonObj values are new objects, and each gets its button sprite in the
            // lines after.
            Set(Topbar, "home", new ButtonObj(), "select", new ButtonObj(), "hint_button", new ButtonObj(), "itembox", boxes,
                "bgtag_label", Make<UILabel>("BgTag", Topbar.transform), "bgname_label", Make<UILabel>("BgName", Topbar.transform));
            Set(Topbar.Home, "button", Button("Home", Topbar.transform, -5.8f, 0));
            Set(Topbar.Select, "button", Button("Select", Topbar.transform, -5f, 0));
            Set(Topbar.hint_button, "button", Button("Hint", Topbar.transform, 5.8f, 0));
            // The list is replaced on each load. Boxes are 0.8 apart from x -3.5; with 8 boxes the
            // last is at 2.1.
            ItemBoxes = new List<ItemBox>();
            for (int i = 0; i < ItemBoxCount; i++)
            {
                var go = Go("ItemBox" + i, boxes.transform, -3.5f + i * 0.8f, 0, 0, UILayer);
                Add<BoxCollider2D>(go).size = new Vector2(0.7f, 0.7f);
                var item = Make<UISprite>("Item", go.transform, "mAtlas", ItemAtlas);
                // Each box starts empty and unselected: the item sprite is disabled and the frame
                // inactive.
                item.enabled = false;
                var frame = Go("Frame", go.transform, 0, 0, 0, UILayer);
                Add<UI2DSprite>(frame);
                frame.SetActive(false);
                ItemBoxes.Add(Add<ItemBox>(go, "item", item, "active_frame", frame));
            }
            Bottombar = Add<UIBottombar>(bottom);
            Set(Bottombar.LeftArrow, "_arrow", Button("Left", Bottombar.transform, -5.8f, 0));
            Set(Bottombar.RightArrow, "_arrow", Button("Right", Bottombar.transform, 5.8f, 0));
            Set(Bottombar.UpClose, "button", Button("UpClose", Bottombar.transform, -1f, 0));
            Set(Bottombar.BgUpClose, "button", Button("BgUpClose", Bottombar.transform, 1f, 0));
            var back = Button("Back", Bottombar.transform, 3f, 0);
            // The same UIButtonObj is exposed both as Back and as Bottombar.back.
            Back = Bottombar.back = Add<UIButtonObj>(back.gameObject, "body", back.gameObject, "button", back);
            ToolBar = Add<UIToolBar>(tb, "topbar", Topbar, "bottombar", Bottombar);

            // text window (its send button lies over the lower screen while a line waits)
            var tw = Go("TextWindow", root.transform, 0, 0, 0, UILayer);
            var body = Go("Body", tw.transform, 0, -2.4f, 0, UILayer);
            var frameGo = Go("Window", body.transform, 0, 0, 0, UILayer);
            var label = Add<UITextWindowLabel>(Go("Label", frameGo.transform, 0, 0, 0, UILayer));
            Set(label, "body", label.gameObject, "label", Add<UILabel>(label.gameObject));
            var plate = Add<UITextWindowNamePlate>(Go("NamePlate", frameGo.transform, 0, 0.6f, 0, UILayer));
            Set(plate, "body", plate.gameObject, "label", Add<UILabel>(plate.gameObject));
            var send = Go("Send", body.transform, 0, 0, 0, UILayer);
            var sendColl = Add<BoxCollider2D>(send);
            // The 12 x 1.2 collider is centred on the body at y -2.4, which covers the screen's
            // lower strip.
            sendColl.size = new Vector2(12f, 1.2f);
            TextWindow = Add<UITextWindow>(tw, "body", body, "nameplate", plate, "windowlabel", label, "textasset", Texts,
                "chara", Make<UITextWindowChara>("Chara", body.transform), "sendbutton", sendColl, "normalfont_color", Color.white);

            // menu, clear panel, viewpoint switch, stage number
            var menu = Go("Menu", root.transform, 0, 0, 0, UILayer);
            var mbody = Go("Body", menu.transform, 0, 0, -1, UILayer);
            var mcoll = Add<BoxCollider2D>(mbody);
            mcoll.size = new Vector2(13f, 8f);
            var iap = Go("IAPBanner", mbody.transform);
            Menu = Add<UIMenu>(menu, "coll", mcoll, "body", mbody, "iapbanner", iap);
            // The menu's button holder gets a button under each of these seven private field
            // names, all placed at the body's centre.
            foreach (var b in new[] { "home", "stageselect", "back", "hint", "answer", "mail", "escape" })
                Set(UnityHost.GetField<object>(Menu.GetButton, b), "button", Button(b, mbody.transform, 0, 0));
            mbody.SetActive(false);

            var clear = Go("StageClear", root.transform, 0, 0, 0, UILayer);
            var clearbutton = Go("ClearButton", clear.transform, 0, 0, -1, UILayer);
            Add<BoxCollider2D>(clearbutton).size = new Vector2(4f, 1f);
            Add<UI2DSprite>(clearbutton);
            Clear = Add<UIStageClear>(clear, "panel", Go("Panel", clear.transform), "clearfade", Go("ClearFade", clear.transform),
                "fadesprite", Make<UI2DSprite>("FadeSprite", clear.transform).gameObject, "clearbutton", Add<TweenAlpha>(clearbutton),
                "clearobj", Go("ClearObj", clear.transform));
            // The panel, fade and clear object start hidden.
            foreach (var n in new[] { "Panel", "ClearFade", "ClearObj" }) clear.transform.Find(n).gameObject.SetActive(false);

            var sw = Go("CharaSwitch", root.transform, 0, 0, 0, UILayer);
            var slider = Make<TweenPosition>("Slider", sw.transform);
            // The slider's tween is disabled so it does not play on load.
            slider.enabled = false;
            var swcolor = Make<NGUIChildColor>("Color", sw.transform);
            Set(swcolor, "childs", new List<UI2DSprite> { Make<UI2DSprite>("Sprite", swcolor.transform) });
            CharaSwitch = Add<UICharaSwitchButton>(sw, "sliderbutton", slider, "charaswitch", swcolor);

            var num = Go("MenuNumber", root.transform, 0, 0, 0, UILayer);
            MenuNumber = Add<UIMenuNumber>(num, "stageids", new List<UISprite> { Make<UISprite>("N1", num.transform), Make<UISprite>("N0", num.transform) });

            // UIManager is added after every UI part exists, just before the test's BuildUI hook.
            UI = Add<UIManager>(root, "upobj_parent", root.transform);
            BuildUI?.Invoke(this);
        }

        void BuildOtherUI()
        {
            // The root at x 200 keeps this canvas away from the other cameras' views.
            var root = Go("OtherUI", null, 200, 0, 0, UILayer);
            var canvas = Add<Canvas>(root);
            var dl = Make<HintTextDL>("HintDL", root.transform, "splittags", new List<string> { "[split]" });
            GameObject G(string n) => Go(n, root.transform);
            var dialog = new UIHint.Dialog { body = G("Dialog"), u_infotext = Make<Text>("DialogText", root.transform) };
            Set(dialog, "buttons", new List<GameObject> { G("Yes"), G("No") });
            // UIHint's fields are filled here: its tabs, logos, dialog and in-app purchase
            // objects.
            Hint = Add<UIHint>(root, "body", G("Body"), "canvas", canvas, "hintdl", dl, "paths", new[] { "hint1", "hint2", "answer" },
                "u_contents", Make<Text>("Contents", root.transform), "tabactives", new List<GameObject> { G("Tab0"), G("Tab1"), G("Tab2") },
                "logos", new List<GameObject> { G("Logo0"), G("Logo1") }, "dialog", dialog, "iapsystem", Make<IAPSystem>("IAP", root.transform),
                "iapdialog", Make<Canvas>("IAPDialog", root.transform), "iapinfo", Make<Text>("IAPInfo", root.transform),
                "iapdialog_frame", G("IAPFrame"), "iapdialog_btn", G("IAPBtn"), "iapdialog_closebtn", G("IAPClose"),
                "iapbanner", G("IAPBanner"), "iap_succes", G("IAPSuccess"));
        }

        void BuildSoundControl()
        {
            // The sound controller is built by the title-scene helper and kept in Sound.
            Sound = TitleScenes.BuildSoundControl();
        }

        void BuildStageScene()
        {
            // Scene data, SceneMerge and CameraFade are made anew on every stage load. Unlike the
            // select tests' Common, this does not check for an existing fade.
            Scenes = TitleScenes.Data(TitleScenes.Scenes);
            Merge = Make<SceneMerge>("SceneMerge", null, "scenedata", Scenes);
            Fade = TitleScenes.BuildCameraFade();
            Pool = Make<ObjectPool>("ObjectPool", null);
            if (WithAds)
            {
                var ad = Go("Ad");
                Ad = Add<GameAd>(ad);
                Add<AdInterstitial>(ad);
            }

            var root = Go(Stage);
            // A ManagerType that is not a BaseGameManager makes this cast throw.
            Manager = (BaseGameManager)root.AddComponent(ManagerType);
            Behavior = Make<StageBehavior>("StageBehavior", root.transform, "movetime", 0.5f, "movecolor", Color.black);

            var cc = Go("CameraController", root.transform);
            var bgcam = MakeCamera("BgCamera", cc.transform, BgCamPos);
            Add<tk2dCamera>(bgcam.gameObject);
            var upeffect = Go("UpEffect", bgcam.transform, 0, 0, 9);
            Add<SpriteRenderer>(upeffect);
            // The effect object's local z of 9 under the camera at z -10 places it at world z -1.
            Add<BgCamera>(bgcam.gameObject, "upeffect_obj", upeffect, "bgeffect", BgCamera.BgEffect.ON);
            UpCam = MakeCamera("UpCamera", cc.transform, UpCamPos);
            Add<tk2dCamera>(UpCam.gameObject);
            Add<UpCamera>(UpCam.gameObject);
            BgCam = bgcam;
            Cameras = Add<CameraController>(cc, "camera_anima", Add<Animator>(cc));

            var bg = Go("BgObjManager", root.transform);
            // The frame's 12.8 x 7.2 collider matches the background view at z -1, in front of the
            // groups. It starts inactive.
            var frame = Go("UpFrame", bg.transform, 0, 0, -1, BgLayer);
            Add<BoxCollider2D>(frame).size = new Vector2(12.8f, 7.2f);
            UpFrame = Add<BgObjEvent>(frame, "eventtag", "UpFrame");
            frame.SetActive(false);
            Bg = Add<BgObjManager>(bg, "upframe", UpFrame);
            Up = Make<UpScreenManager>("UpScreenManager", root.transform);
            // This lines the up-screen up with UpCam's centre so close-ups appear there.
            Up.transform.localPosition = new Vector3(UpCamPos.x, UpCamPos.y, 0);
            // Background and event taps are masked to BgLayer only, and up-screen taps to UpLayer
            // only.
            Input = Make<InputEventTrigger>("InputEventTrigger", root.transform, "bgobjlayers", (LayerMask)(1 << BgLayer),
                "eventlayers", (LayerMask)(1 << BgLayer), "upobjlayers", (LayerMask)(1 << UpLayer));
            Items = Make<ItemManager>("ItemManager", root.transform, "itemget_type", "RIGHT", "itemsize", new Vector2(80, 80));
            // The stage hook runs last, after the managers, cameras and input exist.
            BuildStage?.Invoke(this);
        }
    }
}
