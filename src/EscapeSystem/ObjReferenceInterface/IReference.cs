/*
 * Interface for objects that are handed the game's BaseGameManager through Init.
 */
using UnityEngine;
using GameExtention;


namespace EscapeSystem.ObjReferenceInterface
{
	/// <summary>
	/// Base game manager.
	/// このゲーム固有のマネージャーを設定する基本インターフェース
	/// </summary>
	interface IReference
	{
		void Init(BaseGameManager _manager);
	}

}
