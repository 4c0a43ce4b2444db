using UnityEngine;

namespace EscapeSystem.ObjReferenceInterface
{
	namespace Event
	{
		/// <summary>
		/// delegate
		/// </summary>
		public delegate void Show();

		/// <summary>
		/// delegate
		/// </summary>
		public delegate void Close();
	}




}
