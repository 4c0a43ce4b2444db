/*
 * Contract for UI objects that take the game manager in one Init call.
 */
namespace UI
{
    /// <summary>
    /// UIManagerが初期化時にマネージャーを渡すUIオブジェクト
    /// </summary>
    public interface IUIObject
    {
        void Init(BaseGameManager manager);
    }
}
