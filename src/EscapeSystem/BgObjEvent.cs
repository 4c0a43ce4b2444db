/*
 * Makes a background object respond to press, release, move and stay calls by invoking UnityEvents
 * set in the inspector. ButtonDown can also start a press-scale tween that Update runs with
 * unscaled real time: the scale goes out to tweenscale over interval seconds, then back. The
 * collider stays off until the scale has returned. Init must run before ParentName, GetStageObject
 * or InitLocklPos are meaningful, because it finds the enclosing StageBackground and records the
 * start position. Components are looked up lazily and cached on first use. The On* handlers
 * forward string tags to BaseGameManager to open text windows or close-up views.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Linq;
namespace EscapeSystem
{
    [AddComponentMenu("EscapeSystem/BgObj/BgObjEvent")]
	public class BgObjEvent : MonoBehaviour, IObjEvent
	{

		#region enum定義

		public enum SimpleType
		{
			None = 0,
			BgUp = 1,
			ItemUp = 2,
		}

		public enum EventType : int
		{
			オブジェクト2D,
			オブジェクト3D,

		}

		public enum ScaleSwitch : int
		{
			OFF = 0,
			ON = 1,

		}

		public enum ObjType : int
		{
			共通オブジェクト = 0,
			固有オブジェクト = 1,

		}
		#endregion

		#region インターフェイスより

        public string GetEventTag
        {
            get { return this.eventtag; }
        }

		/// <summary>
		/// Set in Awake to 0 for オブジェクト2D and 1 for any other eventtype.
		/// </summary>
		public int type { get; set; }
		#endregion

		[SerializeField]
		private bool iseditor = true;

		[SerializeField]
		[HideInInspector]
		public EventType eventtype;



		[SerializeField]
		[HideInInspector]
		public ObjType objtype;

		[SerializeField]
		private ScaleSwitch scaleswitch;

		[SerializeField]
		private float interval = 0.2f;

		[SerializeField]
		private Vector3 tweenscale = Vector3.one;

		[SerializeField]
		private string eventtag;

		#region Component

		private SpriteRenderer spriterender;

		private Collider coll3d;

		private Collider2D coll2d;

		private Renderer render;
		#endregion

		#region each Event


		[SerializeField]
		private UnityEvent downevent;

		[SerializeField]
		private UnityEvent upevent;

		[SerializeField]
		private UnityEvent moveevent;

		[SerializeField]
		private UnityEvent movedevent;

		[SerializeField]
		private UnityEvent stayevent;

		#endregion


		#region other

		//一度ボタンが押されたことを確認するフラグ
		[HideInInspector]
		public bool check;

		/// <summary>
		/// Filled on first access through CacheGameObject and reused after that.
		/// </summary>
		private GameObject cachegameobj;

		private Transform cachetransform;

		private float starttime;

		private Vector3 initscale;

		private bool istween_start = false;
		private bool istween_end = false;

		//何かしらオブジェクトが新しく生成された際に付与するアニメーション
		private Animator anima;

		#endregion



		/// <summary>
		/// メイン処理用の、オブジェクトを取得します。
		/// </summary>
		public GameObject CacheGameObject
		{
			get
			{
				if (cachegameobj == null)
				{
					cachegameobj = gameObject;
				}
				return cachegameobj;
			}
		}

		/// <summary>
		/// transformのみを返します。使用頻度が高そうなので、用意。
		/// </summary>
		public Transform CacheTransform
		{
			get
			{
				if (cachetransform == null)
				{
					cachetransform = transform;
				}
				return cachetransform;
			}
		}

		//CacheTransformのみを返す。異なるスクリプトから他スクリプトのCacheTransformにアクセスできないため。
		public Transform GetTransform
		{
			get { return CacheTransform; }
		}

		public Vector3 Position
		{
			get { return CacheTransform.position; }
			set { CacheTransform.position = value; }
		}

		public Vector3 LocalPosition
		{
			get { return CacheTransform.localPosition; }
			set { CacheTransform.localPosition = value; }
		}

		public Vector3 LocalScale
		{
			get { return CacheTransform.localScale; }
			set { CacheTransform.localScale = value; }
		}

		public Quaternion LocalRotation
		{
			get { return CacheTransform.localRotation; }
			set { CacheTransform.localRotation = value; }
		}
		public Renderer GetRender
		{
			get
			{
				if (this.render == null)
				{
					this.render = this.CacheGameObject.GetComponent<Renderer>();
				}
				return this.render;
			}
		}


		public SpriteRenderer GetSpriteRenderer
		{
			get
			{
				if (this.spriterender == null)
				{
					this.spriterender = this.CacheGameObject.GetComponent<SpriteRenderer>();
				}
				return this.spriterender;
			}
		}

		public Sprite sprite
		{
			get
			{
				if (this.GetSpriteRenderer != null)
				{
					return this.GetSpriteRenderer.sprite;
				}
				return null;
			}
			set
			{
				if (this.GetSpriteRenderer != null)
				{
					this.GetSpriteRenderer.sprite = value;
				}
			}
		}

		public Transform Parent
		{
			get
			{
				return CacheTransform.parent;
			}
			set { CacheTransform.parent = value; }
		}

		public string ParentName
		{
			// Falls back to a fixed label when Init found no StageBackground on or above this
			// object.
			get { return GetStageObject != null ? GetStageObject.Name : "グループ無し"; }
		}

		public string ObjName
		{
			get { return CacheGameObject.name; }
		}

		public bool IsEditor
		{
			get { return iseditor; }
		}

		public bool IsActive
		{
			get
			{
				return CacheGameObject != null ? CacheGameObject.activeSelf : false;
			}
			set
			{
				if (CacheGameObject != null)
				{
					CacheGameObject.SetActive(value);
				}
			}
		}

		/// <summary>
		/// A 3D Collider takes precedence, and the Collider2D is used only when no Collider exists.
		/// With neither present, the getter returns false and the setter does nothing.
		/// </summary>
		public bool IsColl
		{
			get
			{
				if (GetColl3D != null)
				{
					return GetColl3D.enabled;
				}
				else if (GetColl2D != null)
				{
					return GetColl2D.enabled;
				}

				return false;

			}
			set
			{

				if (GetColl3D != null)
				{
					coll3d.enabled = value;
				}
				else if (GetColl2D != null)
				{
					coll2d.enabled = value;
				}
			}
		}

		public Collider GetColl3D
		{
			get
			{
				if (coll3d == null)
				{
					coll3d = CacheGameObject.GetComponent<Collider>();
				}
				return coll3d;
			}
		}

		public Collider2D GetColl2D
		{
			get
			{
				if (coll2d == null)
				{
					coll2d = CacheGameObject.GetComponent<Collider2D>();
				}
				return coll2d;
			}
		}

		/// <summary>
		/// Shares the render field with GetRender, so whichever runs first fills the cache for
		/// both.
		/// </summary>
		public bool IsRender
		{
			get
			{
				if (render == null)
				{
					render = CacheGameObject.GetComponent<Renderer>();
				}

				return render != null && render.enabled;
			}
			set
			{
				if (render == null)
				{
					render = CacheGameObject.GetComponent<Renderer>();
				}

				if (render != null)
				{
					render.enabled = value;
				}
			}
		}

		public string SearchTag
		{
			get { return eventtag; }
		}

		public StageBackground GetStageObject
		{
			get;
			set;
		}

		/// <summary>
		/// Counts only listeners assigned in the inspector; listeners added from code with
		/// AddListener do not make this true.
		/// </summary>
		public bool IsButtonDown
		{
			get { return downevent.GetPersistentEventCount() > 0; }
		}

		public bool IsButtonUp
		{
			get { return upevent.GetPersistentEventCount() > 0; }
		}

		public bool IsAnima
		{
			get
			{
				return anima != null ? anima.enabled : false;
			}
			set
			{
				if (anima != null)
				{
					anima.enabled = value;
				}

			}
		}

		public float AnimaSpeed
		{
			get
			{
				return anima != null ? anima.speed : 0.0f;
			}
			set
			{
				if (anima != null)
				{
					anima.speed = value;
				}
			}
		}

		public T GetObjComponent<T>() where T : UnityEngine.Component
		{
			return gameObject.GetComponent<T>();
		}

		private SaveDataToObj savedata;

		public SaveDataToObj GetSaveData
		{
			get
			{
				if (savedata == null)
				{
					savedata = this.GetObjComponent<SaveDataToObj>();
				}

				return savedata;
			}
		}


		/// <summary>
		/// Stays Vector3.zero until Init runs, then holds the local position at that moment.
		/// </summary>
		public Vector3 InitLocklPos { get; private set; }


		private void Awake()
		{
			type = eventtype == EventType.オブジェクト2D ? 0 : 1;
			anima = gameObject.GetComponent<UnityEngine.Animator>();
		}

		public void Init()
		{

			CacheGameObject.layer = LayerMask.NameToLayer("BgObj");

			// Includes inactive objects and checks this object before its ancestors, so element 0
			// is the nearest StageBackground.
			var stageobj = CacheGameObject.GetComponentsInParent<StageBackground>(true).ToList();

			if (stageobj.Count > 0)
			{
				GetStageObject = stageobj[0];
			}

			InitLocklPos = CacheTransform.localPosition;
		}

		//ボタンを押した際の挙動を決める

		public void SetActive(bool isactive)
		{
			IsActive = isactive;
		}

		public void ButtonDown()
		{
			// Both flags are true together only when a press arrives during the return half of the
			// tween. Further presses are then ignored until Update clears istween_start.
			if (istween_start && istween_end && this.scaleswitch == ScaleSwitch.ON)
			{
				return;
			}

			downevent.Invoke();

			if (this.scaleswitch == ScaleSwitch.ON)
			{
				IsColl = false;
				istween_start = true;
				// The scale captured at press time is the scale the tween returns to. A press
				// during the return half therefore captures a partly shrunk scale.
				initscale = LocalScale;
				starttime = Time.realtimeSinceStartup;
			}
		}

		public void ButtonUp()
		{
			upevent.Invoke();
		}

		public void ButtonMove()
		{
			moveevent.Invoke();
		}

		public void ButtonMoved()
		{
			movedevent.Invoke();
		}

		public void ButtonStay()
		{
			stayevent.Invoke();
		}

		private void Update()
		{
			if (scaleswitch == ScaleSwitch.ON)
			{
				if (istween_start)
				{
					// Seconds since the press. For example, with interval 0.2, a frame 0.1 s in
					// gives t = 0.5, halfway between initscale and tweenscale. Real time is used,
					// so Time.timeScale has no effect on the tween.
					float elapsed = Time.realtimeSinceStartup - starttime;

					if (elapsed <= interval)
					{
						this.LocalScale = Vector3.Lerp(initscale, tweenscale, elapsed / interval);
					}
					else
					{
						// Restarting the clock lets the return half measure its own interval from
						// this frame.
						starttime = Time.realtimeSinceStartup;
						this.LocalScale = tweenscale;

						istween_start = false;
						istween_end = true;
					}
				}

				// Can run in the same frame as the switch above, so the return half begins at once
				// with t near 0.
				if (istween_end)
				{
					float elapsed = Time.realtimeSinceStartup - starttime;

					if (elapsed <= interval)
					{
						this.LocalScale = Vector3.Lerp(tweenscale, initscale, elapsed / interval);
					}
					else
					{
						this.LocalScale = initscale;
						istween_end = false;
						// The collider is re-enabled only after the scale is back, which blocks
						// new clicks during the whole tween.
						IsColl = true;
					}
				}
			}
		}

		public void Clean()
		{
			if (this.GetSpriteRenderer != null)
			{
				this.GetSpriteRenderer.material = null;
			}
		}

		/// <summary>
		/// AnimaPlay and AnimaStop do nothing when Awake found no Animator on this object.
		/// </summary>
		public void AnimaPlay(string statename, int layer = 0)
		{
			if (anima != null)
			{
				anima.Play(statename,layer);
			}
		}

		public void AnimaStop()
		{
			if (anima != null)
			{
				anima.Stop();
			}
		}

		//CallTagを使用しない共通テキスト表示
		public void OnShowCommonText(string calltag)
		{
			// Each handler below does nothing when no BaseGameManager instance exists.
			if (BaseGameManager.Instance != null)
			{
				BaseGameManager.Instance.TextWindowShow_Common(calltag);
			}
		}

		//CallTagを必要とするステージ依存テキスト表示(calltagをインスペクタで入力)
		public void OnShowStageText(string calltag)
		{
			if (BaseGameManager.Instance != null)
			{
				BaseGameManager.Instance.TextWindowShow_Stage(calltag);
			}
		}

		//CallTagを必要とするステージ依存テキスト表示(calltagにeventtagを使用、calltagとeventtagを分けて管理したい場合はこっちを使う)
		public void OnShowStageTextToEventTag(string calltag)
		{
			if (BaseGameManager.Instance != null)
			{
				// Sends this object's eventtag as the first argument and the given calltag as the
				// second.
				BaseGameManager.Instance.TextWindowShow(this.eventtag, calltag);
			}
		}

		public void OnBgUpShow(string uptag)
		{
			if (BaseGameManager.Instance != null)
			{
				// Bg close-ups go through stagebehavior, while the Item handlers below go through
				// GetUpScreen. The NoEvent variants call the matching NoEvent methods on the same
				// targets.
				BaseGameManager.Instance.stagebehavior.OnBgUpShow(uptag);
			}
		}

		public void OnBgUpNoEventShow(string uptag)
		{
			if (BaseGameManager.Instance != null)
			{
				BaseGameManager.Instance.stagebehavior.OnBgUpNoEventShow(uptag);
			}
		}

		public void OnItemUpShow(string uptag)
		{
			if (BaseGameManager.Instance != null)
			{
				BaseGameManager.Instance.GetUpScreen.Show(uptag);
			}
		}

		public void OnItemUpnoEventShow(string uptag)
		{
			if (BaseGameManager.Instance != null)
			{
				BaseGameManager.Instance.GetUpScreen.NoEventShow(uptag);
			}
		}

	}
}
