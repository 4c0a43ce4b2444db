/*
 * Holds one group of background objects: location and tag strings, an auto-clean switch, show and
 * hide UnityEvents and a serialized list of BgObjEvent entries. Callers read these through the
 * properties, fire the events with ShowEvent and HideEvent, and call Clean to tear down the
 * objects of the listed entries. The GameObject and Transform are cached on first access. The
 * background sprite is looked up lazily. Text requests are passed on to the BaseGameManager
 * singleton.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

namespace EscapeSystem
{
	[AddComponentMenu("EscapeSystem/BgObj/BgObjGroup")]
	public class BgObjGroup : MonoBehaviour
	{
		#region Value Data

		public enum SwitchType
		{
			OFF,
			ON,
		}
		
		[SerializeField]
		private string						_location;

		[SerializeField]
		private string						_tag;

		[SerializeField]
		private SwitchType 					autoclean	= BgObjGroup.SwitchType.ON;
		
		[SerializeField]
		private UnityEvent					showevent;
		
		[SerializeField]
		private UnityEvent					hideevent;

		[SerializeField,HideInInspector]
		private List<BgObjEvent>			list		= new List<BgObjEvent>();
		
		//単体ObjのObject
		[SerializeField]
		private Transform					background;

		//単体ObjのObjectSprite
		[SerializeField]
		private SpriteRenderer				background_sprite;

		//Cacheデータ
		private GameObject					cachegameobj;
		private Transform					cachetransform;
		
		//表示用
		[HideInInspector]
		public bool							check;
		
		[HideInInspector]
		public bool							parentcheck;

		#endregion

		#region Logic

		//マップ自動削除
		public bool IsAutoClean { get { return autoclean == SwitchType.ON; } }

		public string Location { get { return _location; } }

		public string Tag { get { return _tag; } }

		//Event一覧
		public List<BgObjEvent> EventList { get { return list; } }

		//アクティブ(表示状態)
		public bool IsActive
		{
			// activeSelf reads only this object's own flag, so it can be true while an inactive
			// parent still keeps the group hidden.
			get { return CacheGameObject.activeSelf; }
			
			set { CacheGameObject.SetActive (value); }
		}
		
		public GameObject CacheGameObject
		{
			get
			{
				if(cachegameobj == null)
				{
					cachegameobj = gameObject;
				}
				return cachegameobj;
			}
		}
		
		public Transform CacheTransform
		{
			get
			{
				if(cachetransform == null)
				{
					cachetransform = transform;
				}
				return cachetransform;
			}
		}
		
		public string ObjName { get { return CacheGameObject.name; } }
		
		public Transform BackGround { get { return background; } }
		
		public SpriteRenderer BackGroundSprite 
		{ 
			get 
			{
				if(background_sprite == null)
				{
					// Searched once and then kept; the true argument includes inactive children,
					// and background must be assigned whenever no sprite was set in the inspector.
					background_sprite = background.GetComponentInChildren<SpriteRenderer>(true);
				}
				return background_sprite; 
			} 
		}
		#endregion
		
		public void Init()
		{
		}
		
		public void ShowEvent()
		{
			if(showevent != null)
			{
				showevent.Invoke();
			}
		}
		
		public void HideEvent()
		{
			if(hideevent != null)
			{
				hideevent.Invoke();
			}
		}
		
		//BGObjが絡むデータを削除
		public void Clean()
		{
			// Each non-null entry cleans its own data before its object is destroyed; Unity's
			// Destroy takes effect at the end of the frame, and the list keeps its entries.
			for(var i = 0; i < list.Count; ++ i)
			{
				if(list[i] != null)
				{
					list[i].Clean();

					if(list[i].CacheGameObject != null)
					{
						Destroy(list[i].CacheGameObject);
					}
				}
			}
		}
		
		#region GameManagerLink
		
		public void OnShowCommonText(string calltag)
		{
			// With no manager instance the request is dropped without error.
			if(Singleton<BaseGameManager>.Instance != null)
			{
				Singleton<BaseGameManager>.Instance.TextWindowShow_Common(calltag);
			}
		}
		
		public void OnShowStageText(string calltag)
		{
			if(Singleton<BaseGameManager>.Instance != null)
			{
				Singleton<BaseGameManager>.Instance.TextWindowShow_Stage(calltag);
			}
		}

		#endregion
	}
}
