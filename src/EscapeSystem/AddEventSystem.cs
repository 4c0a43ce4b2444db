/*
 * Wraps one serialized UnityEvent so that code can add or remove runtime listeners and fire
 * everything at once with Execute, including listeners set in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using Malee;

namespace EscapeSystem
{
    [AddComponentMenu("EscapeSystem/AddEventSystem/AddEventSystem")]
    public class AddEventSystem : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent addevent;

        public void AddEvent(UnityAction unityaction)
        {
            addevent.AddListener(unityaction);
        }

        public void RemoveEvent(UnityAction unityaction)
        {
            addevent.RemoveListener(unityaction);
        }

        public void Execute()
        {
            addevent.Invoke();
        }

    }
}
