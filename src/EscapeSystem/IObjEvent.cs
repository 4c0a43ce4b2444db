/*
 * Interface for event-controlled scene objects. It exposes switches for active state, collider and
 * rendering, a search tag, component and transform access, and position. It also carries the
 * button cycle from down through move and stay to up, and the object's save data.
 */
using UnityEngine;
using GameExtention;
using GameExtention.TweenObjExtention;

namespace EscapeSystem
{
	/// <summary>
	/// イベント制御用のオブジェクト設定情報
	/// </summary>
	///
	public interface IObjEvent
    {
		// typeの値 (通常 Left)
		static class Type { public const int Left = 0; }

		int type { get; set; }

		bool IsActive { get; set; }

		bool IsColl { get; set; }

		bool IsRender { get; set; }

		string SearchTag { get;}

		T GetObjComponent<T>() where T : Component;

		Transform GetTransform { get;}

		Vector3 Position { get; set; }

		void SetActive(bool isactive);

		void ButtonDown();

		void ButtonUp();
		
		void ButtonMove();

		void ButtonMoved();

		void ButtonStay();

		bool IsButtonDown { get; }

		bool IsButtonUp { get; }

		SaveDataToObj GetSaveData { get;}
    }
}
