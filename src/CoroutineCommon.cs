/*
 * Runs coroutines for code that has no MonoBehaviour of its own, on a hidden runner object kept
 * across scene loads. Stop is handed a fresh iterator of the same method, so it stops the running
 * ones of that iterator type (and of the same owner, for an instance method).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class CoroutineCommon
{
    /// <summary>
    /// An empty component, here only so that StartCoroutine has something to run on.
    /// </summary>
    private class Runner : MonoBehaviour { }

    private static Runner runner;
    private static Dictionary<IEnumerator, Coroutine> running = new Dictionary<IEnumerator, Coroutine>();

    private static Runner GetRunner()
    {
        // A missing runner (first use, or its object destroyed) means its coroutines are gone, so
        // running is cleared before a new runner is made.
        if (runner == null)
        {
            running.Clear();
            var obj = new GameObject("CoroutineCommon");
            obj.hideFlags = HideFlags.HideInHierarchy;
            UnityEngine.Object.DontDestroyOnLoad(obj);
            runner = obj.AddComponent<Runner>();
        }
        return runner;
    }

    public static Coroutine Start(IEnumerator routine)
    {
        var r = GetRunner();
        // The entry goes in before StartCoroutine because Run's first step runs inside that call
        // and may end the routine and remove it; ContainsKey then keeps a finished routine from
        // being stored again.
        running[routine] = null;
        var coroutine = r.StartCoroutine(Run(routine));
        if (running.ContainsKey(routine))
            running[routine] = coroutine;
        return coroutine;
    }

    private static IEnumerator Run(IEnumerator routine)
    {
        // Run steps the routine itself so it can drop the entry when the routine ends.
        while (routine.MoveNext())
            yield return routine.Current;
        running.Remove(routine);
    }

    public static void Stop(IEnumerator routine)
    {
        if (runner == null)
            return;
        // ToList copies the matches first, since the loop removes from running.
        foreach (var pair in running.Where(p => IsSame(p.Key, routine)).ToList())
        {
            // A null handle belongs to an entry whose StartCoroutine has not yet returned, so
            // there is nothing to stop.
            if (pair.Value != null)
                runner.StopCoroutine(pair.Value);
            running.Remove(pair.Key);
        }
    }

    private static bool IsSame(IEnumerator a, IEnumerator b)
    {
        if (a.GetType() != b.GetType())
            return false;
        // <>4__this holds the instance whose method made the iterator; types without it match by
        // type alone, so Stop(Foo()) on object A stops A's Foo runs but not B's.
        var owner = a.GetType().GetField("<>4__this");
        return owner == null || Equals(owner.GetValue(a), owner.GetValue(b));
    }

    public static Coroutine Wait(float time)
    {
        // Wait coroutines go straight to the runner and never enter running, so Stop cannot reach
        // them.
        return GetRunner().StartCoroutine(IWait(time, null));
    }

    public static Coroutine Wait(Action action)
    {
        return GetRunner().StartCoroutine(INextFrame(action));
    }

    public static Coroutine Wait(float time, Action action)
    {
        return GetRunner().StartCoroutine(IWait(time, action));
    }

    private static IEnumerator IWait(float time, Action action)
    {
        yield return new WaitForSeconds(time);
        if (action != null)
            action();
    }

    private static IEnumerator INextFrame(Action action)
    {
        // Yielding null waits one frame, so action runs on the next frame.
        yield return null;
        action();
    }
}
