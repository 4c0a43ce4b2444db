// Stand-in for the ad plugin's switch telling whether ads are on; the host may turn it off.
public static class AdUtility
{
    public static bool IsAd { get; set; } = true;
}
