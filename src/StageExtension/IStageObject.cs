/*
 * Declares the Init hook through which stage objects receive the game manager.
 */
namespace StageExtension
{
    /// <summary>
    /// StageBehaviorが初期化時にマネージャーを渡すステージオブジェクト
    /// </summary>
    public interface IStageObject
    {
        void Init(BaseGameManager _manager);
    }
}
