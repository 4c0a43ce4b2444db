/*
 * Copies text to the Android clipboard. Setting ClipBoard stores the string in a static field and
 * pushes it to the system clipboard through Unity's Java bridge; reading ClipBoard returns only
 * the stored copy, not the device clipboard. The push looks up the Android API level, then, on the
 * activity's UI thread, sets a plain-text clip or, below level 11, plain text.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
public class ClipBoardHelper {
    public static string ClipBoard {
        get {
            return clipboard;
        }
        set {
            clipboard = value;
            ExportString(clipboard);
        }
    }
    static string clipboard;
    static PropertyInfo m_systemCopyBufferProperty;
    /// <summary>
    /// Looks up GUIUtility's non-public static systemCopyBuffer by reflection once and caches it;
    /// throws if the property cannot be found.
    /// </summary>
    static PropertyInfo GetSystemCopyBufferProperty()
    {
        if (m_systemCopyBufferProperty == null)
        {
            var T = typeof(GUIUtility);
            m_systemCopyBufferProperty = T.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
            if (m_systemCopyBufferProperty == null)
            {
                throw new System.Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
            }
        }
        return m_systemCopyBufferProperty;
    }

    /// <summary>
    /// Reads Build.VERSION.SDK_INT. If the call fails, the error is logged and 0 is returned, which
    /// sends ExportString to the older setText branch.
    /// </summary>
    private static int GetAndroidAPILevel() {
        int apilevel = 0;
        // AndroidのAPIレベルを取得する
        using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION")) {
            try {
                apilevel = version.GetStatic<int>("SDK_INT");
            } catch (AndroidJavaException exception) {
                Debug.Log(exception.Message);
            }
        }
        return apilevel;
    }


    /*
     * Export string to clipboard.
     */
    private static void ExportString(string exportData) {

        // AndroidのAPIレベルを取得する
        int apilevel = GetAndroidAPILevel();
        Debug.Log("apilevel->" + apilevel);

        using (AndroidJavaClass plunnerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject activity = plunnerClass.GetStatic<AndroidJavaObject>("currentActivity")) {
                try {
                    // UIスレッド上で実行する場合はactivity.call
                    // UIスレッド以外で実行してはいけない
                    activity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
                        using (AndroidJavaObject clipboardManager = activity.Call<AndroidJavaObject>("getSystemService", "clipboard")) {
                            try {
                                using (AndroidJavaClass clipDataClass = new AndroidJavaClass("android.content.ClipData")) {
                                    using (AndroidJavaObject clipData = clipDataClass.CallStatic<AndroidJavaObject>("newPlainText", "LABEL", exportData)) {
                                        try {

                                            // AndroidのAPIレベルで分岐
                                            if (apilevel >= 11) {
                                                clipboardManager.Call("setPrimaryClip", clipData);
                                            } else {
                                                clipboardManager.Call("setText", exportData);
                                            }

                                        } catch (AndroidJavaException innerException) {
                                            Debug.LogError(innerException.Message);
                                        }
                                    }
                                }
                            } catch (AndroidJavaException exception) {
                                Debug.LogError(exception.Message);
                            }
                        }
                    }));
                } catch (AndroidJavaException exception) {
                    Debug.LogError(exception.Message);
                }
            }
        }
    }
}
