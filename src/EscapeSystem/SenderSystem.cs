/*
 * Holds a single OnSender callback and forwards strings to it. AddEvent replaces any previous
 * callback instead of adding another, and OnStartEvent does nothing until a callback is set.
 */
using UnityEngine;

/// <summary>
/// センダーに文章を送るシステム
/// </summary>
namespace EscapeSystem
{
    public class SenderSystem : MonoBehaviour
    {
        protected OnSender sender;

        /// <summary>
        /// 要求されたメソッドを登録
        /// </summary>
        /// <param name="senderevent">センダー</param>
        public void AddEvent(OnSender senderevent)
        {
            sender = senderevent;
        }

        public void OnStartEvent(string value)
        {
            if (sender != null)
            {
                sender.Invoke(value);
            }
        }
    }
}
