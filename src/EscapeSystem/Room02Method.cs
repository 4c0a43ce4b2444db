namespace EscapeSystem
{
    /// <summary>
    /// Room02の部屋のイベントコンポネント
    /// </summary>
    public sealed class Room02Method : BaseBgMethod
    {
        #region Uguie Callメソットーーー removeしたら壊れるので削除不可
        /// <summary>
        /// 洋服掛け
        /// </summary>
        public void OnClothesRack() { ExecutionEvent("洋服掛け"); }
        /// <summary>
        /// 壁の穴
        /// </summary>
        public void OnWallHoll() { ExecutionEvent("壁の穴"); }
        /// <summary>
        /// ベッド
        /// </summary>
        public void OnBed() { ExecutionEvent("ベッド"); }
        /// <summary>
        /// ベッドの下
        /// </summary>
        public void OnBedUnder(){ ExecutionEvent("ベッドの下"); }
        /// <summary>
        /// まくら
        /// </summary>
        public void OnPillow() { ExecutionEvent("枕"); }
        #endregion
    }
}
