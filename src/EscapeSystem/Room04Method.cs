namespace EscapeSystem
{
    /// <summary>
    /// Room04の部屋のイベントコンポネント
    /// </summary>
    public sealed class Room04Method : BaseBgMethod
    {
        #region Uguie Callメソットーーー removeしたら壊れるので削除不可

        /// <summary>
        /// 空気口
        /// </summary>
        public void OnAirInlet() { ExecutionEvent("空気口"); }
        /// <summary>
        /// 空気口の蓋
        /// </summary>
        public void OnAirInletLid() { ExecutionEvent("空気口の蓋"); }
        /// <summary>
        /// トイレのタンク
        /// </summary>
        public void OnUrinalTank() { ExecutionEvent("トイレタンク"); }
        /// <summary>
        /// トイレのタンクの蓋
        /// </summary>
        public void OnUrinalTankLid() { ExecutionEvent("トイレタンクの蓋"); }
        /// <summary>
        /// 配管
        /// </summary>
        public void OnPiping() { ExecutionEvent("配管"); }
        /// <summary>
        /// バルブ
        /// </summary>
        public void OnValve() { ExecutionEvent("バルブ"); }
        /// <summary>
        /// トイレ
        /// </summary>
        public void OnUrinal() { ExecutionEvent("トイレ"); }
        /// <summary>
        /// トイレの蓋
        /// </summary>
        public void OnUrinalLid() { ExecutionEvent("トイレの蓋"); }
        /// <summary>
        /// 洗面台
        /// </summary>
        public void OnWashBasin() { ExecutionEvent("洗面台"); }
        /// <summary>
        /// 洗面台の蛇口
        /// </summary>
        public void OnFaucet() { ExecutionEvent("洗面台の蛇口"); }
        /// <summary>
        /// 洗面台の排水口
        /// </summary>
        public void OnDrainOutlet() { ExecutionEvent("洗面台の排水口"); }
        /// <summary>
        /// トイレの水を流す
        /// </summary>
        public void OnToiletFlow() { ExecutionEvent("トイレ流す"); }
        #endregion
    }
}
