/*
 * Bool flags of the current play, by key, kept in memory; AllDelete clears them all.
 */
using System.Collections.Generic;

public static class Session
{
    private static Dictionary<string, bool> flags = new Dictionary<string, bool>();

    public static bool GetBool(string key)
    {
        bool value;
        return flags.TryGetValue(key, out value) && value;
    }

    public static void SetBool(string key, bool value)
    {
        flags[key] = value;
    }

    public static void AllDelete()
    {
        flags.Clear();
    }
}
