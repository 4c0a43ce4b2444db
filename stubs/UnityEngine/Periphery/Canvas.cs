// Stand-in for Unity's Canvas and CanvasGroup: enabled and alpha kept; layout and drawing are not computed.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        // Layout is not computed, so there is nothing to bring up to date.
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
