/*
 * Lets a component report the base class type it is registered under for automatic registration.
 */
using System;

using UnityEngine;

/// <summary>
/// 自動登録用インターフェイス
/// </summary>
public interface IRegisteredComponent {
	Type GetRegisteredComponentBaseClassType();
}
