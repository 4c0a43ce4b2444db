/*
 * General helpers and extension methods: string replacing, bit flags, list comparison, sprite and
 * colour setters, child lookup, regex matching, character codes and joining.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public static class MyExtention
{
    /// <summary>
    /// olds の文字列をすべて replace に置き換える
    /// </summary>
    public static string MultipleReplace(string text, string replace, params string[] olds)
    {
        for (int i = 0; i < olds.Length; i++)
        {
            // Each replacement runs on the previous result, so MultipleReplace("c", "ab", "c",
            // "b") gives "ab" and then "aab".
            text = text.Replace(olds[i], replace);
        }
        return text;
    }

    public static bool HasFlag(int value, int flag)
    {
        // True only when every bit of flag is set; flag 0 is always true, HasFlag(5, 4) is true
        // and HasFlag(5, 6) is false.
        return (value & flag) == flag;
    }

    public static bool ListEqual<T>(this List<T> _this, List<T> other)
    {
        // SequenceEqual compares in order with default equality, so the same items in another
        // order are not equal.
        return _this.Count == other.Count && _this.SequenceEqual(other);
    }

    /// <summary>
    /// iscolor なら表示したまま色で有効(白)/無効(グレー)を示し、そうでなければ表示を切り替える
    /// </summary>
    public static void SetActive(this UIBasicSprite _this, bool iscolor, bool value)
    {
        if (iscolor)
        {
            _this.color = value ? Color.white : Color.gray;
        }
        else
        {
            _this.gameObject.SetActive(value);
        }
    }

    public static void SetActive(this SpriteRenderer _this, bool value)
    {
        _this.gameObject.SetActive(value);
    }

    /// <summary>
    /// 透明度だけを変更する
    /// </summary>
    public static void SetColor(this SpriteRenderer _this, float alpha)
    {
        _this.color = new Color(_this.color.r, _this.color.g, _this.color.b, alpha);
    }

    public static Color SetColor(this Color _this, float alpha)
    {
        // Color is a struct, so _this is a copy and only the returned value carries the change;
        // SetY below works the same way.
        _this.a = alpha;
        return _this;
    }

    public static Vector3 SetY(this Vector3 _this, float y)
    {
        _this.y = y;
        return _this;
    }

    /// <summary>
    /// 自分を除く子孫から T をすべて集める
    /// </summary>
    public static List<T> GetAllChildren<T>(this Transform _this, bool includeInactive) where T : Component
    {
        // GetComponentsInChildren also returns _this's own components, which the transform check
        // removes.
        return _this.GetComponentsInChildren<T>(includeInactive).Where(c => c.transform != _this).ToList();
    }

    public static bool IsMatch(this string _this, string pattern)
    {
        return Regex.IsMatch(_this, pattern);
    }

    public static int ToHexInt(this char _this)
    {
        // Returns the UTF-16 code of the character, so 'A' gives 65 (0x41).
        return (int)_this;
    }

    public static int ToHexInt(this string _this)
    {
        // Only the first character is used; an empty string throws IndexOutOfRangeException.
        return _this[0].ToHexInt();
    }

    public static string Join(this List<string> _this)
    {
        // Joins with no separator: {"a", "b"} gives "ab".
        return string.Concat(_this);
    }
}
