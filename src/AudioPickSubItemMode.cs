/*
 * Lists the ways a sub-item may be picked when audio plays.
 */
using UnityEngine;

public enum AudioPickSubItemMode
{
    Disabled, Random, RandomNotSameTwice, Sequence, SequenceWithRandomStart, AllSimultaneously, TwoSimultaneously, StartLoopSequenceWithFirst, RandomNotSameTwiceOddsEvens
}
