using UnityEngine;

namespace AnimationOrTween
{
    /// <summary>
    /// Whether the timer is reversing as well.
    /// </summary>
    public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 };

    /// <summary>
    /// When to disable the target after playing.
    /// </summary>
    public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 };

    /// <summary>
    /// How to handle a disabled target when playing.
    /// </summary>
    public enum EnableCondition { DoNothing = 0, EnableThenPlay = 1, IgnoreDisabledState = 2 };
}
