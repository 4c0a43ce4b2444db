// Stand-in for Unity's GUIUtility: the system copy buffer, which on the device is the Android clipboard.
namespace UnityEngine
{
    public class GUIUtility
    {
        internal static string systemCopyBuffer { get => AndroidDevice.Clipboard; set => AndroidDevice.Clipboard = value; }
    }
}
