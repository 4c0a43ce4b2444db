/*
 * Holds callbacks for the end of an animation or move; StartEvent calls them all in order.
 */
using System.Collections.Generic;
using UnityEngine;

public class AddEventDelegate : MonoBehaviour
{
    private List<EventDelegate.Callback> events = new List<EventDelegate.Callback>();

    public void AddEvent(EventDelegate.Callback callback)
    {
        events.Add(callback);
    }

    public void StartEvent()
    {
        for (int i = 0; i < events.Count; i++)
        {
            events[i]();
        }
    }
}
