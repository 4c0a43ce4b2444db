// Stand-in for Editor Console Pro's ConsoleProDebug.Watch: the latest value of each watched name is kept for the host.
using System.Collections.Generic;

public static class ConsoleProDebug
{
    public static readonly Dictionary<string, string> Watched = new Dictionary<string, string>();

    public static void Watch(string name, string value) => Watched[name] = value;
}
