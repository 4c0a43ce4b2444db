// Stand-in for Unity's ParticleSystem: playing/stopped state and a count of particles emitted; nothing is simulated.
// It is a MonoBehaviour here (a plain Component in Unity) so that the engine sends it OnEnable each time its object becomes active.
namespace UnityEngine
{
    public class ParticleSystem : MonoBehaviour
    {
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;

        // For the host and tests: particles emitted by Emit so far.
        public int EmittedCount { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Emit(int count) => EmittedCount += count;

        // As in Unity, a system set to play on awake starts each time its object becomes active.
        void OnEnable()
        {
            if (playOnAwake) Play();
        }
    }
}
