/*
 * Interface for wrappers around a cached GameObject and Transform. It exposes the active state,
 * parent, name and transform values. Its SetTransForm overloads reparent and place an object in
 * one call, with optional scale and rotation.
 */
using UnityEngine;

namespace GameExtention
{
	/// <summary>
	/// キャッシュしたGameObject/Transformを扱う基本インターフェース
	/// </summary>
	interface IBaseObject
	{
		GameObject CacheGameObject { get; }

		Transform CacheTransform { get; }

		bool IsActive { get; set; }

		Transform Parent { get; set; }

		Vector3 Position { get; set; }

		Vector3 LocalPosition { get; set; }

		Vector3 LocalScale { get; set; }

		Quaternion LocalRotation { get; set; }

		string Name { get; set; }

		void SetTransForm(Transform parent, Vector3 localpos);

		void SetTransForm(Transform parent, Vector3 localpos, Vector3 scale);

		void SetTransForm(Transform parent, Vector3 localpos, Quaternion rotation);

		void SetTransForm(Transform parent, Vector3 localpos, Vector3 scale, Quaternion rotation);
	}
}
