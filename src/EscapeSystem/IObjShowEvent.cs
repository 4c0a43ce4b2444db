/*
 * Interface for objects that can be shown and closed, with typed access to their components.
 */
using UnityEngine;
using GameExtention;
using GameExtention.TweenObjExtention;


namespace EscapeSystem
{
	public interface IObjShowEvent
	{
		T GetObjComponent<T>() where T : Component;

		/// <summary>
		/// 表示
		/// </summary>
		void Show();

		/// <summary>
		/// 非表示
		/// </summary>
		void Close();
	}
}
