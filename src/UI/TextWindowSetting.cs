namespace UI
{
    /// <summary>
    /// テキスト一文ごとのウィンドウ設定(色・キャラ表示)
    /// </summary>
    public delegate void TextWindowSetting(EscapeSystem.TextDataAsset.DataObj dataobj);
}
