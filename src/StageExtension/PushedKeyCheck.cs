using System.Collections.Generic;

namespace StageExtension
{
    /// <summary>
    /// 押されたキーの判定
    /// </summary>
    public delegate void PushedKeyCheck(List<int> values);
}
