/*
 * Bit flags for tile flips and rotation. They sit in the top byte and leave the lower 24 bits
 * free.
 */
using UnityEngine;

[System.FlagsAttribute]
public enum tk2dTileFlags
{
    None = 0x00,
    FlipX = 0x01000000,
    FlipY = 0x02000000,
    Rot90 = 0x04000000,
}
