// Stand-in for the in-app purchase plugin's state: unpaid (no ad removal) unless test code sets it paid.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game.Tests")]

public static class IAPExtention
{
    /// <summary>Only the tests can set this (internal, visible to Game.Tests alone).</summary>
    internal static bool paid;

    private static Dictionary<string, string> states = new Dictionary<string, string>();

    public static bool GetRemoveAdsFlug()
    {
        return paid;
    }

    /// <summary>True when the last purchase attempt of the product ended in that state.</summary>
    public static bool IsState(string productId, string state)
    {
        string value;
        return states.TryGetValue(productId, out value) && value == state;
    }

    internal static void SetState(string productId, string state)
    {
        if (state == null)
            states.Remove(productId);
        else
            states[productId] = state;
    }
}
