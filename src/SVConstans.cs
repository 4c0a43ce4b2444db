/// <summary>
/// Holds the tag keys for the global, BGM and sound-effect volume settings.
/// </summary>
public static class SVConstans {
    /// <summary>
    /// Tag名
    /// </summary>

    //全体音量
    public const string GLOBAL_TAG = "global_volume";

    //BGM音量
    public const string BGM_TAG = "bgm_volume";

    //SE音量
    public const string SE_TAG = "se_volume";


}
