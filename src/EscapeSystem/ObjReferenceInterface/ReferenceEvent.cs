/*
 * Base component for subclasses: it holds the game manager reference, show and close event hooks,
 * and a flag telling whether multi-text is showing.
 */
using UnityEngine;

namespace EscapeSystem.ObjReferenceInterface
{
    public class ReferenceEvent : MonoBehaviour
    {
        protected BaseGameManager manager;
        public Event.Show OnShow;
        public Event.Close OnClose;
        /// <summary>
        ///  マルチテキストを表示している true /false
        /// </summary>
        protected bool istextshow;
    }
}
