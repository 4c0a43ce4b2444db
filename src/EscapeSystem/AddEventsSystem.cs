/*
 * Keeps an ordered, reorderable list of tagged UnityEvents. Execute walks the whole list and fires
 * each entry whose tag equals the given string, so several entries sharing a tag all run in list
 * order. AddEvent always appends a new entry wrapping a single listener, even when that tag
 * already exists. RemoveEvent strips a listener from every entry but leaves the entries themselves
 * in the list.
 */
using UnityEngine;
using UnityEngine.Events;
using Malee;

namespace EscapeSystem
{
    [AddComponentMenu("EscapeSystem/AddEventSystem/AddEventsSystem")]
    public class AddEventsSystem : MonoBehaviour
    {
        [System.Serializable]
        public class AddEventData
        {
            /// <summary>
            /// コールタグ
            /// </summary>
            [SerializeField]
            private string calltag;
            [SerializeField]
            private UnityEvent addevent;

            public AddEventData(string tag,UnityEvent addev)
            {
                calltag = tag;
                addevent = addev;
            }

            public bool Contains(string searchtag)
            {
                // Exact, case-sensitive string comparison.
                return (calltag == searchtag) ? true : false;
            }

            public void Execute(string searchtag)
            {
                if(calltag == searchtag)
                {
                    addevent.Invoke();
                }
            }

            public void RemoveEvent(UnityAction unityaction)
            {
                addevent.RemoveListener(unityaction);
            }
        }

        [System.Serializable]
        public class AddEventList : ReorderableArray<AddEventData>
        {
        }

        [SerializeField]
        [Reorderable]
        private AddEventList addeventlist;


        public void AddEvent(string calltag, UnityAction unityaction)
        {
            UnityEvent addev = new UnityEvent();
            addev.AddListener(unityaction);
            // Each call adds a fresh entry, so adding the same tag twice makes Execute invoke both
            // listeners.
            addeventlist.Add(new AddEventData(calltag, addev));
        }

        public void RemoveEvent(UnityAction unityaction)
        {
            // Entries stay in the list even after their last listener is removed; RemoveListener
            // does not touch persistent listeners set in the Inspector.
            for(int i = 0;i < addeventlist.Count;i++)
            {
                addeventlist[i].RemoveEvent(unityaction);
            }
        }

        public void Execute(string calltag)
        {
            // Tags are not indexed: each call checks every entry, and an unknown tag simply fires
            // nothing.
            for(int i = 0;i < addeventlist.Count;i++)
            {
                addeventlist[i].Execute(calltag);
            }
        }

    }
}
