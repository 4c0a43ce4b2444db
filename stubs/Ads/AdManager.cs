// Stand-in for the ad plugin's banner and rectangle controller: keeps the slots shown and records every call.
using System.Collections.Generic;
using System.Linq;

public class AdManager : AdExtension.Singleton<AdManager>
{
    /// <summary>Everything the ad stand-ins did, in order ("banner show 上段バナー", "movie finish", ...).</summary>
    public static readonly List<string> History = new List<string>();

    public readonly HashSet<string> ShownBanners = new HashSet<string>();
    public readonly HashSet<string> ShownRectangles = new HashSet<string>();

    public void Init()
    {
        History.Add("init");
    }

    public void BannerShow(params string[] slots)
    {
        foreach (var slot in slots)
        {
            ShownBanners.Add(slot);
            History.Add("banner show " + slot);
        }
    }

    /// <summary>No slot given: hides every banner.</summary>
    public void BannerHide(params string[] slots)
    {
        foreach (var slot in slots.Length > 0 ? slots : ShownBanners.ToArray())
        {
            ShownBanners.Remove(slot);
            History.Add("banner hide " + slot);
        }
    }

    public void RectangleShow(string slot)
    {
        ShownRectangles.Add(slot);
        History.Add("rectangle show " + slot);
    }

    public void RectangleHide()
    {
        foreach (var slot in ShownRectangles)
            History.Add("rectangle hide " + slot);
        ShownRectangles.Clear();
    }
}
