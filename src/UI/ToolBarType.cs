using System;

namespace UI
{
    /// <summary>
    /// ツールバーの種類(IsToolBarActive/IsToolBarCollActiveの対象)
    /// </summary>
    [Flags]
    public enum ToolBarType
    {
        Top = (1 << 0), // 0x1
        Bottom = (1 << 1), // 0x2
        All = Top | Bottom,
    }
}
