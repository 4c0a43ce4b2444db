namespace StageExtension
{
    /// <summary>
    /// 押されたキーの判定(文字列)
    /// </summary>
    public delegate void PushedKeyCheckToString(string value);
}
