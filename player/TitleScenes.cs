// The host's part of the title: what the "Home" and "SoundControl" scene files hold, made and wired as they would be.
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class TitleScenes
{
    // The scenes of the build, in the SceneData asset's order.
    public static readonly string[] Scenes =
        { "Home", "Select", "Stage01", "Stage02", "Stage03", "Stage04", "Stage05", "Stage06", "Stage07", "ED" };

    /// <summary>
    /// Home registers its builder method directly, while SoundControl needs a lambda:
    /// BuildSoundControl returns the SoundControl, and a method with a result cannot be passed
    /// where the void BuildHome fits.
    /// </summary>
    public static void Register()
    {
        UnityHost.RegisterScene("Home", BuildHome);
        UnityHost.RegisterScene("SoundControl", () => BuildSoundControl());
    }

    // A SceneData asset listing the given scenes, all enabled.
    public static SceneData Data(params string[] names)
    {
        // Each name becomes an enabled SceneInfo, in the given order, so Data(Scenes) yields ten
        // entries with Home first and ED last.
        var data = ScriptableObject.CreateInstance<SceneData>();
        foreach (var name in names) data.SceneInfos.Add(new SceneData.SceneInfo(name, true));
        return data;
    }

    // The fade: a canvas (off until a fade) with the fade image and the loading text (with its CanvasGroup).
    public static CameraFade BuildCameraFade()
    {
        var fade = new GameObject("CameraFade").AddComponent<CameraFade>();
        var canvas = Child("Canvas", fade.transform).AddComponent<Canvas>();
        canvas.enabled = false;
        // SetField hands the built object to the component under the named private field, as the
        // scene file's serialized reference would.
        UnityHost.SetField(fade, "canvas", canvas);
        UnityHost.SetField(fade, "fadeimage", Child("FadeImage", canvas.transform).AddComponent<Image>());
        var label = Child("LoadingText", canvas.transform).AddComponent<Text>();
        // The CanvasGroup goes on the loading text's own object, next to its Text, not on the
        // canvas.
        label.gameObject.AddComponent<CanvasGroup>();
        UnityHost.SetField(fade, "loading_label", label);
        return fade;
    }

    static void BuildHome()
    {
        // The fade stands alone in the scene; nothing here keeps the returned CameraFade or passes
        // it to Home.
        BuildCameraFade();
        UnityHost.SetField(new GameObject("SceneMerge").AddComponent<SceneMerge>(), "scenedata", Data(Scenes));

        var home = new GameObject("Home").AddComponent<Home>();
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        // Bloom and its Animator sit on the camera object, not under Home, so Home reaches them
        // only through the fields set here.
        UnityHost.SetField(home, "bloom", camera.AddComponent<BloomOptimized>());
        UnityHost.SetField(home, "bloom_anima", camera.AddComponent<Animator>());
        UnityHost.SetField(home, "title", Child("Title", home.transform).AddComponent<Animator>());
        UnityHost.SetField(home, "actpackage", Child("ActPackage", home.transform).AddComponent<ActPackage>());
        UnityHost.SetField(home, "escape", Child("AdEscapeBanner", home.transform).AddComponent<AdEscapeBanner>());
        // dialog, cleared and iap_succes are built as inactive children, so these panels start
        // hidden, and each is handed to Home as a GameObject rather than a component.
        foreach (var name in new[] { "dialog", "cleared", "iap_succes" })
            UnityHost.SetField(home, name, Child(name, home.transform, false));

        // The IAP dialog's object stays active but its Canvas starts disabled; Info and the five
        // children below are active yet stay unseen until the canvas is enabled.
        var iapdialog = Child("IAPDialog", home.transform).AddComponent<Canvas>();
        iapdialog.enabled = false;
        UnityHost.SetField(home, "iapdialog", iapdialog);
        UnityHost.SetField(home, "iapinfo", Child("Info", iapdialog.transform).AddComponent<Text>());
        foreach (var name in new[] { "iapdialog_frame", "iapdialog_btn", "iapdialog_closebtn", "iaprestore_and", "iaprestore_ios" })
            UnityHost.SetField(home, name, Child(name, iapdialog.transform));

        // IAPSystem is its own root object; its four result events are wired to Home's matching
        // handlers as persistent listeners, so every purchase result reaches Home.
        var iap = new GameObject("IAPSystem").AddComponent<IAPSystem>();
        UnityHost.SetField(home, "iapsystem", iap);
        iap.PurchaseSucces.AddPersistentListener(home.PurchaseSucces);
        iap.PurchaseFaild.AddPersistentListener(home.PurchaseFaild);
        iap.ReceiptFaild.AddPersistentListener(home.ReceiptFaild);
        iap.PurchaseNone.AddPersistentListener(home.PurchaseNone);
    }

    // The sound panel (hidden until shown) with its three sliders, and the audio controller kept with it.
    public static SoundControl BuildSoundControl()
    {
        var root = new GameObject("SoundControl");
        // The AudioController shares the panel's root object, so it is created together with
        // SoundControl.
        root.AddComponent<AudioController>();
        root.AddComponent<Canvas>().enabled = false;
        var control = root.AddComponent<SoundControl>();
        // The Canvas is fetched back from the root, so self is the same disabled canvas that hides
        // the panel.
        UnityHost.SetField(control, "self", root.GetComponent<Canvas>());
        var global = Child("Global", root.transform).AddComponent<Slider>();
        var bgm = Child("BGM", root.transform).AddComponent<Slider>();
        var se = Child("SE", root.transform).AddComponent<Slider>();
        UnityHost.SetField(control, "global", global);
        UnityHost.SetField(control, "bgm", bgm);
        UnityHost.SetField(control, "se", se);
        // The slider's new value v is dropped; each handler is called with no argument.
        global.onValueChanged.AddPersistentListener(v => control.OnGlobalVolChanged());
        bgm.onValueChanged.AddPersistentListener(v => control.OnBGMVolChanged());
        se.onValueChanged.AddPersistentListener(v => control.OnSEVolChanged());
        return control;
    }

    static GameObject Child(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        // worldPositionStays false keeps the child's default local position under the parent;
        // active false gives the hidden panels used above.
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }
}
