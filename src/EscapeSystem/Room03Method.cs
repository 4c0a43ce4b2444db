namespace EscapeSystem
{
    /// <summary>
    /// Room03の部屋のイベントコンポネント
    /// </summary>
    public sealed class Room03Method : BaseBgMethod
    {
        #region Uguie Callメソットーーー removeしたら壊れるので削除不可
        /// <summary>
        /// 天窓
        /// </summary>
        public void OnSkylight(){ ExecutionEvent("天窓"); }
        /// <summary>
        /// 記事
        /// </summary>
        public void OnArticle() { ExecutionEvent("記事"); }
        /// <summary>
        /// 机
        /// </summary>
        public void OnDesk() { ExecutionEvent("机"); }
        /// <summary>
        /// 机の真ん中の引き出し
        /// </summary>
        public void OnDeskDrawerCenter() { ExecutionEvent("机の真ん中の引き出し"); }
        /// <summary>
        /// 机の左の引き出し
        /// </summary>
        public void OnDeskDrawerLeft() { ExecutionEvent("机の左の引き出し"); }
        /// <summary>
        /// 机の右の引き出し
        /// </summary>
        public void OnDeskDrawerRight() { ExecutionEvent("机の右の引き出し"); }
        /// <summary>
        /// 椅子
        /// </summary>
        public void OnChair() { ExecutionEvent("椅子"); }
        /// <summary>
        /// ゴミ箱
        /// </summary>
        public void OnTrashBox() { ExecutionEvent("ゴミ箱"); }
        #endregion
    }
}
