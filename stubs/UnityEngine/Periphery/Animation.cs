// Stand-in for Unity's legacy Animation: records the clips played; it plays until Stop() (clips are not run).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        readonly List<string> played = new List<string>();

        public bool isPlaying { get; private set; }

        // For the host and tests: the clips played in order ("" for the default clip).
        public IReadOnlyList<string> PlayedClips => played;

        public bool Play() => Play("");
        public bool Play(string animation)
        {
            played.Add(animation);
            isPlaying = true;
            return true;
        }

        public void Stop() => isPlaying = false;
    }
}
