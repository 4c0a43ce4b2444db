/*
 * Relays three UI button callbacks to C# events. Each call invokes its subscribers, or does
 * nothing when none are attached.
 */
using System;
using UnityEngine;

public class UIHome : MonoBehaviour
{
    public event Action OnStartEvent;
    public event Action OnMailEvent;
    public event Action OnPolicyEvent;

    public void OnStart()
    {
        if (OnStartEvent != null) OnStartEvent();
    }

    public void OnMail()
    {
        if (OnMailEvent != null) OnMailEvent();
    }

    public void OnPolicy()
    {
        if (OnPolicyEvent != null) OnPolicyEvent();
    }
}
