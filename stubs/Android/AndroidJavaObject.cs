// Stand-in for Unity's Java bridge on an Android device: answers the battery level, the SDK version and the clipboard.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    // The device's state, plain values the host sets and reads.
    public static class AndroidDevice
    {
        public static int BatteryLevel = 100;
        public static int SdkInt = 28;
        public static string Clipboard;
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        readonly object[] args;
        bool released;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            this.args = args;
        }

        public FieldType GetStatic<FieldType>(string fieldName) => (FieldType)Answer(fieldName, new object[0]);
        public void Call(string methodName, params object[] args) => Answer(methodName, args);
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => (ReturnType)Answer(methodName, args);
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => (ReturnType)Answer(methodName, args);

        public void Dispose() => released = true;

        // The Java members the game reaches, by class and name; anything else is missing on the device.
        object Answer(string member, object[] a)
        {
            if (released) throw new AndroidJavaException("java.lang.IllegalStateException: " + className + " was released");
            switch (className + "." + member)
            {
                case "android.os.Build$VERSION.SDK_INT": return AndroidDevice.SdkInt;
                case "jp.dorlero.androidextension.lib.AndroidExtension.GetBatteryLevel": return AndroidDevice.BatteryLevel;
                case "com.unity3d.player.UnityPlayer.currentActivity": return new AndroidJavaObject("android.app.Activity");
                // Runs the runnable at once on the calling thread, where Unity on a device queues
                // it for Android's UI thread.
                case "android.app.Activity.runOnUiThread": ((AndroidJavaRunnable)a[0])(); return null;
                case "android.app.Activity.getSystemService":
                    return (string)a[0] == "clipboard" ? new AndroidJavaObject("android.content.ClipboardManager") : null;
                case "android.content.ClipData.newPlainText": return new AndroidJavaObject("android.content.ClipData", a);
                case "android.content.ClipboardManager.setPrimaryClip": AndroidDevice.Clipboard = (string)((AndroidJavaObject)a[0]).args[1]; return null;
                case "android.content.ClipboardManager.setText": AndroidDevice.Clipboard = (string)a[0]; return null;
            }
            // Any class and member pair not listed above throws this error, even members Android
            // has.
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + className + "." + member);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
