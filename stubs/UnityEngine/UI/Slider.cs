// Stand-in for Unity UI's Slider: a value held between minValue and maxValue, reported to onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        [System.Serializable]
        public class SliderEvent : UnityEvent<float> { }

        float current;

        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public virtual float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
