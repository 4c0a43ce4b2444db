// Stand-in for Unity's Animator: records the states played (the state machine and its events are not run).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly List<string> played = new List<string>();

        public float speed { get; set; } = 1f;

        // For the host and tests: the state last played, every state played in order, and whether Stop() came after it.
        public string CurrentState { get; private set; }
        public IReadOnlyList<string> PlayedStates => played;
        public bool IsStopped { get; private set; }

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer) => Play(stateName, layer, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            CurrentState = stateName;
            played.Add(stateName);
            IsStopped = false;
        }

        public void Stop() => IsStopped = true;
    }
}
