/*
 * Parameterless public method for UI Button hookups that fires this room's door event.
 */
namespace EscapeSystem
{
    /// <summary>
    /// Room01の部屋のイベントコンポネント
    /// </summary>
    public sealed class Room01Method : BaseBgMethod
    {
        #region Uguie Callメソットーーー removeしたら壊れるので削除不可
        public void OnEscapeDoor() { ExecutionEvent("脱出ドア"); }
        #endregion
    }
}
