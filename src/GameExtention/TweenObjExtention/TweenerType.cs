/*
 * Bit flags naming the properties a tween drives; they combine, so Position | Scale is 5.
 */
using System;

namespace GameExtention.TweenObjExtention
{
	/// <summary>
	/// Tweenの種類（Flag指定可能）
	/// </summary>
	[Flags]
	public enum TweenerType
	{
		Position = 1,
		Rotation = 2,
		Scale = 4,
		Alpha = 8,
		Color = 16
	}
}
