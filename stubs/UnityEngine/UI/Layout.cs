// Stand-in for Unity UI's Mask, ScrollRect and ContentSizeFitter: components kept on objects; layout is not computed.
namespace UnityEngine.UI
{
    public class Mask : MonoBehaviour { }

    public class ScrollRect : MonoBehaviour { }

    public class ContentSizeFitter : MonoBehaviour
    {
        // Sizes are not computed, so fitting leaves the rectangle as it is.
        public void SetLayoutHorizontal() { }
        public void SetLayoutVertical() { }
    }
}
