/*
 * Bool flags by key that outlive scene transitions, kept in memory for the run of the app.
 */
using System.Collections.Generic;

public static class BlackBord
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
}
