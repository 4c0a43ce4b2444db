// Stand-in for Unity's AnimationCurve and Keyframe: keys joined by straight lines, held flat outside them.
namespace UnityEngine
{
    public struct Keyframe
    {
        public Keyframe(float time, float value) { this.time = time; this.value = value; }

        public float time { get; set; }
        public float value { get; set; }
    }

    [System.Serializable]
    public class AnimationCurve
    {
        // With no keys given the curve runs straight from (0, 0) to (1, 1).
        public AnimationCurve() : this(new Keyframe(0f, 0f), new Keyframe(1f, 1f)) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys { get; set; }

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time < keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            return keys[keys.Length - 1].value;
        }
    }
}
