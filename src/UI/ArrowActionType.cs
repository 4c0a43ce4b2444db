namespace UI
{
    /// <summary>
    /// 矢印の動作
    /// </summary>
    public enum ArrowActionType
    {
        /// <summary> 矢印の表示はステージが決める(MoveButtonSwitch) </summary>
        None,
        /// <summary> アップがない間、ツールバーが矢印を表示する </summary>
        Move,
    }
}
