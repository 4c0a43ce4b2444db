using System.Collections;

namespace StageExtension
{
    /// <summary>
    /// 処理を挟み、終わったらcallbackを呼ぶコルーチン
    /// </summary>
    public delegate IEnumerator DelayProcessing(System.Action callback);
}
