using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// イベント呼び出し用に使用
	/// </summary>
	/// <param name="send">Send.</param>
	public delegate void OnSender(string send);

	/// <summary>
	/// イベント呼び出し用に使用
	/// </summary>
	public delegate void MethodEvent();
}
