// Stand-in for Unity Standard Assets' BloomOptimized and BlurOptimized image effects: their settings and enabled state kept; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BloomOptimized : MonoBehaviour
    {
        public float threshold = 0.25f;
        public float intensity = 0.75f;
    }

    // Blurs the camera's picture while enabled.
    public class BlurOptimized : MonoBehaviour { }
}
