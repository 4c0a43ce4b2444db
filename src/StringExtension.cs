/*
 * Extension methods that parse an HTML-style color string with a white fallback and test
 * characters or strings against hiragana ranges.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

/// <summary>
/// 字符串拡張メソッド
/// </summary>
public static class StringExtension
{
/// <summary>
    /// string -> Color(有効桁数〜：RGB RGBA)
    /// </summary>
    public static Color ToColor(this string self)
    {
        Color ret = Color.white;
        // On a failed parse, white is returned explicitly rather than whatever the out parameter
        // holds.
        if (ColorUtility.TryParseHtmlString(self.ToUpper(), out ret)) {
            return ret;
        }
        else {
            return Color.white;
        }
    }

    /// <summary>
    /// ひらがな判定
    /// </summary>
    /// <returns>The match hiragana.</returns>
    /// <param name="self">Self.</param>
    public static bool IsMatchHiragana(this string self) {
        // Uses the Unicode block through the regex, so an empty string gives false and null throws
        // ArgumentNullException.
        return Regex.IsMatch(self, "^\\p{IsHiragana}+$");
    }

    public static bool IsHiragana(this Char self) {

        // Accepts U+3041 to U+309F, plus the prolonged sound mark U+30FC and U+30A0, which lie in
        // the katakana block.
        return (0x3041 <= self && 0x309f >= self) || (0x30fC == self) || (0x30A0 == self);
    }


    public static bool IsHiragana(this string self) {

        // Unlike the regex version, null or empty input returns false instead of throwing.
        if (string.IsNullOrEmpty(self)) {
            return false;
        }
        for (int i = 0; i < self.Length; i++) {
            if (!IsHiragana(self[i])) {
                return false;
            }
        }
        return true;
    }

    public static bool IsRangeHiragana(this String self, Char min,Char max) {
        // Null or empty input returns false before any conversion takes place.
        if(String.IsNullOrEmpty(self)) {
            return false;
        }
        var chr = self.ToHexInt();
        var minchr = min.ToHexInt();
        var maxchr = max.ToHexInt();
        return chr >= minchr && chr <= maxchr;
    }
}
