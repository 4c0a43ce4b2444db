/*
 * Keeps a serialized table of asset bundle tags paired with sprite names in a ScriptableObject
 * asset, filled through SetABData and searched by sprite name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

using EscapeSystem;

namespace GameExtention
{
	[System.Serializable]
	public class ABDataObj
	{
		[SerializeField]
		private string abtag;
		[SerializeField]
		private string spritename;

		public ABDataObj(string _abtag, string _spritename)
		{
			abtag = _abtag;
			spritename = _spritename;
		}

		public string GetABTag { get { return abtag; } }
		public string GetSpriteName { get { return spritename; } }
		/// <summary>
		/// Built from the sprite name and the ".png" suffix through PublicMethod.StringBuild.
		/// </summary>
		public string GetFileName { get { return PublicMethod.StringBuild(spritename, ".png"); } }
	}

	public class AssetBundleData : ScriptableObject
	{
		[SerializeField]
		private List<ABDataObj> abdatas = new List<ABDataObj>();

		#region Logic

		public int GetDataCount
		{
			get
			{
				// A null list counts as empty instead of throwing.
				if (abdatas == null)
					return 0;

				return abdatas.Count;
			}
		}


		public void EditorClear()
		{
			abdatas.Clear ();
		}

		public void Init()
		{
			
		}

		public void SetABData(string abtag, string spritename)
		{
			abdatas.Add (new ABDataObj(abtag, spritename));
		}

		public void AddData(string key, Object value)
		{

		}

		public string GetAssetBundleTag(string filename)
		{
			// Linear exact-match search; with duplicate sprite names the first entry added wins,
			// and no match yields string.Empty, not null.
			var value = abdatas.Where(element => element.GetSpriteName == filename).FirstOrDefault();
			return (value != null ? value.GetABTag : string.Empty);
		}

		public Object GetAsset(string assettag)
		{
			return null;
		}

		#endregion
		
	}
}
