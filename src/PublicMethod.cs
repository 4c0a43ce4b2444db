/*
 * Shared helpers: string building (the XML loader's StringBuild) and escaping of mailto text.
 */
using System;
using XML.Extensions;

public static class PublicMethod
{
    public static string StringBuild(params object[] objects)
    {
        return XMLExtension.StringBuild(objects);
    }

    /// <summary>
    /// mailto: の件名・本文用にエスケープする
    /// </summary>
    public static string MyEscapeURL(string text)
    {
        return Uri.EscapeDataString(text);
    }
}
