// Stand-in for NGUI's UILabel: keeps its text and spacing and wraps text to its size.
// Wrapping rule: every character is one glyph fontSize + spacingX pixels wide (no glyph after the last one
// of a line), every line fontSize + spacingY pixels high. Lines break at any character, kept breaks stay.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] float mSpacingX;
    [SerializeField] float mSpacingY;

    public int fontSize = 16;

    public string text { get => mText; set => mText = value ?? ""; }
    public int spacingX { get => Mathf.RoundToInt(mSpacingX); set => mSpacingX = value; }
    public int spacingY { get => Mathf.RoundToInt(mSpacingY); set => mSpacingY = value; }
    public float floatSpacingX { get => mSpacingX; set => mSpacingX = value; }
    public float floatSpacingY { get => mSpacingY; set => mSpacingY = value; }

    // Wraps text to the label's width; false when its lines do not all fit the height (finalText then holds those that do).
    public bool Wrap(string text, out string finalText)
    {
        int perLine = System.Math.Max(1, (int)((width + mSpacingX) / (fontSize + mSpacingX)));
        int maxLines = (int)((height + mSpacingY) / (fontSize + mSpacingY));
        var lines = new List<string>();
        foreach (string line in (text ?? "").Replace("\r\n", "\n").Split('\n'))
        {
            int start = 0;
            do
            {
                lines.Add(line.Substring(start, System.Math.Min(perLine, line.Length - start)));
                start += perLine;
            } while (start < line.Length);
        }
        bool fits = lines.Count <= maxLines;
        finalText = string.Join("\n", fits ? lines : lines.GetRange(0, System.Math.Max(0, maxLines)));
        return fits;
    }
}
