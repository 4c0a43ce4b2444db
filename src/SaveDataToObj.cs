/*
 * Links one scene object's sprite (a Unity SpriteRenderer or an NGUI UI2DSprite, chosen by
 * objtype), its Collider2D and its transform to entries in the active scene's save data. Every key
 * is instanceid plus one of the suffixes _enable, _coll, _transform or _color. Save copies the
 * live state into SaveDataUtility's in-memory store. DataSet reads it back and uses initinfo for
 * any key that is absent, and DataInit first overwrites the stored entries with initinfo and then
 * applies them. Nothing here writes to disk, which happens only through SaveDataUtility.Flush.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("EscapeSystem/Savedata/" + "SaveDataToObj")]
public class SaveDataToObj : MonoBehaviour
{
	#region ParamDefine

	public enum ObjType : int
	{
		Unity2D = 0,
		NGUI2D,
		Other
	}
	/// <summary>
	/// Picks the sprite reference that the renderer, colour and transform accessors use; with Other
	/// only the collider and this component's own transform take part, IsRenderer reads false and
	/// SpriteColor reads white.
	/// </summary>
	[SerializeField]
	private ObjType	 objtype = ObjType.Unity2D;


	[SerializeField]
	private SpriteRenderer	 uni2d;

	[SerializeField]
	private UI2DSprite	 ngui2d;

	[SerializeField]
	private Collider2D	 coll2d;

	[System.Serializable]
	class InitInfo
	{
		public Color 	color;
		public Vector3 	position;
		public Vector3 	rotation;
		public Vector3 	scale;
		public bool isenable;
		public bool iscoll;
		public bool istransform;
	}

	[SerializeField]
	private InitInfo 	initinfo;

	private Transform	cachetransform;
	private EscapeSystem.IObjEvent	iobjEvent;

	#endregion

	#region Accesser

	//Transform
	public Transform CacheTransform
	{  
		// The transform is looked up once and then kept, so later changes to objtype or to the
		// sprite reference do not change it; with Unity2D or NGUI2D and no sprite assigned it
		// stays null, and the transform steps that use it throw.
		get
			{
				if(objtype == ObjType.Unity2D)
				{
					if (cachetransform == null && uni2d != null)
					{
						cachetransform = uni2d.transform;
					}
				}
				else if(objtype == ObjType.NGUI2D)
				{
					if(cachetransform == null && ngui2d != null)
					{
						cachetransform = ngui2d.cachedTransform;
					}
				}
				else if(objtype == ObjType.Other)
				{
					if (cachetransform == null)
					{
						cachetransform = this.transform;
					}
				}
				return cachetransform;
			}
	}

	/// <summary>
	/// Prefix of every save key, so two objects in one scene with the same instanceid read and
	/// write the same entries.
	/// </summary>
	[SerializeField]
	private string 	 instanceid;
	public string GetID{ get{ return instanceid;} }

	
	//有効無効
	public bool IsActive
	{
		set
			{
				IsRenderer = value;
				IsColl2D = value;
			}
		// The single '|' evaluates both sides and gives true when either part is enabled, so a
		// visible object that cannot be clicked still counts as active.
		get
			{
				return IsRenderer | IsColl2D;
			}
	}
	
	//SpriteRenderer
	public bool IsRenderer
	{
		set
			{
				if(objtype == ObjType.Unity2D)
				{
					if(uni2d != null)
					{
						uni2d.enabled = value;
					}
				}
				else if(objtype == ObjType.NGUI2D)
				{
					if (ngui2d != null)
					{
						ngui2d.enabled = value;
					}
				}
			}
		get
			{
				bool enable = false;
				if(objtype == ObjType.Unity2D)
				{
					if(uni2d != null)
					{
						enable = uni2d.enabled;
					}
				}
				else if(objtype == ObjType.NGUI2D)
				{
					if (ngui2d != null)
					{
						enable = ngui2d.enabled;
					}
				}
				return enable;
			}
	}
	//Coll2d
	public bool IsColl2D
	{
		set
			{
				if(coll2d != null)
				{
					coll2d.enabled = value;
				}
			}
		get
			{
				bool iscoll = false;
				if(coll2d != null)
				{
					iscoll = coll2d.enabled;
				}
				return iscoll;
			}
	}

	public Color SpriteColor
	{
		set
			{
				if(objtype == ObjType.Unity2D)
				{
					if(uni2d != null)
					{
						uni2d.color = value;
					}
				}
				else if(objtype == ObjType.NGUI2D)
				{
					if (ngui2d != null)
					{
						ngui2d.color = value;
					}
				}
			}

		get
			{
				Color color = Color.white;
				
				if(objtype == ObjType.Unity2D)
				{
					if(uni2d != null)
					{
						color = uni2d.color;
					}
				}
				else if(objtype == ObjType.NGUI2D)
				{
					if (ngui2d != null)
					{
						color = ngui2d.color;
					}
				}
				
				return color;
			}
	}

	public EscapeSystem.IObjEvent GetIObjEvent
	{
		get{

			if(iobjEvent == null)
			{
				iobjEvent = gameObject.GetComponent<EscapeSystem.IObjEvent>();
			}
			return iobjEvent;
		}
	}
	#endregion


	#region Method

	/// <summary>
	/// A missing key gives the initinfo value. Position, rotation and scale all parse the one
	/// _transform entry, taking its first, second and third '+'-separated part.
	/// </summary>
	public void DataSet()
	{
		IsRenderer = EscapeSystem.SaveDataUtility.GetBool(this.GetSaveTag("_enable"), initinfo.isenable);
		IsColl2D = EscapeSystem.SaveDataUtility.GetBool(this.GetSaveTag("_coll"), initinfo.iscoll);
		 
		// If the transform is null or the stored entry cannot be split into three parts, the name
		// and instanceid are logged and the colour is still applied.
		try
		{
			CacheTransform.localPosition = EscapeSystem.SaveDataUtility.GetLocalPos(this.GetSaveTag("_transform"), initinfo.position);
			CacheTransform.localRotation = EscapeSystem.SaveDataUtility.GetLocalRote(this.GetSaveTag("_transform"), initinfo.rotation);
			CacheTransform.localScale = EscapeSystem.SaveDataUtility.GetLocalScale(this.GetSaveTag("_transform"), initinfo.scale);
		}
		catch (System.Exception exception)
		{
			Debug.LogError(gameObject.name + "/" + instanceid);
			Debug.LogException(exception);
		}

		SpriteColor = EscapeSystem.SaveDataUtility.GetColor(this.GetSaveTag("_color"), initinfo.color);
	}

	/// <summary>
	/// The stored entries are overwritten with initinfo first, which marks the scene's file for the
	/// next Flush, so DataSet then reads back exactly the starting values.
	/// </summary>
	public void DataInit()
	{
		this.SaveDataInit();

		DataSet();
	}


	IEnumerator IDataSet()
	{
		IsRenderer = EscapeSystem.SaveDataUtility.GetBool(this.GetSaveTag("_enable"), initinfo.isenable);
		IsColl2D = EscapeSystem.SaveDataUtility.GetBool(this.GetSaveTag("_coll"), initinfo.iscoll);
		
		CacheTransform.localPosition = EscapeSystem.SaveDataUtility.GetLocalPos(this.GetSaveTag("_transform"), initinfo.position);
		CacheTransform.localRotation = EscapeSystem.SaveDataUtility.GetLocalRote(this.GetSaveTag("_transform"), initinfo.rotation);
		CacheTransform.localScale = EscapeSystem.SaveDataUtility.GetLocalScale(this.GetSaveTag("_transform"), initinfo.scale);
		
		SpriteColor = EscapeSystem.SaveDataUtility.GetColor(this.GetSaveTag("_color"), initinfo.color);
		
		yield return null;
	}

	public void Save()
	{
		//bool
		EscapeSystem.SaveDataUtility.SetBool(this.GetSaveTag("_enable"), IsRenderer);
		EscapeSystem.SaveDataUtility.SetBool(this.GetSaveTag("_coll"), IsColl2D);

		//transform
		EscapeSystem.SaveDataUtility.SetTransform(this.GetSaveTag("_transform"), CacheTransform);

		EscapeSystem.SaveDataUtility.SetColor(this.GetSaveTag("_color"), SpriteColor);
	}

	private void SaveDataInit()
	{
		EscapeSystem.SaveDataUtility.SetBool(this.GetSaveTag("_enable"), initinfo.isenable);
		EscapeSystem.SaveDataUtility.SetBool(this.GetSaveTag("_coll"), initinfo.iscoll);
		
		CacheTransform.localPosition = initinfo.position;
		CacheTransform.localRotation = Quaternion.Euler(initinfo.rotation);
		CacheTransform.localScale = initinfo.scale;
		EscapeSystem.SaveDataUtility.SetTransform(this.GetSaveTag("_transform"), CacheTransform);
		
		EscapeSystem.SaveDataUtility.SetColor(this.GetSaveTag("_color"), initinfo.color);
	}


	private string GetSaveTag(string addtag)
	{
		return PublicMethod.StringBuild(instanceid,
		                                addtag);
	}

	#endregion
}
