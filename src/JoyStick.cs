/*
 * Turns pointer input into a virtual analog stick. Show places the background under the pointer,
 * and each JoysticUpdate call moves the knob to the pointer, keeps it inside a circle around the
 * background centre and derives Velocity. Hide clears Velocity. The knob must be a child of the
 * background, because clamping and Velocity use its local position. Movement happens only when the
 * owner calls JoysticUpdate, and only while the background is active.
 */
using UnityEngine;

public class JoyStick : MonoBehaviour {

  [CustomButton("Cache","Cache")]
  public int cache_button;
  [SerializeField]
  private UIBasicSprite stick;
  [SerializeField]
  private UIBasicSprite stickbg;
  [SerializeField]
  private Camera ui_camera;

  public bool IsActive
  {
      get { return stickbg.cachedGameObject.activeSelf; }
      private set { stickbg.SetActive(value); }
  }
  public Vector2 Velocity { get; private set; }
  public Vector3 StickPos {
    get { return stick.cachedTransform.position; }
    private set{ stick.cachedTransform.position = value; }
  }
  public Vector3 StickLocalPos {
    get { return stick.cachedTransform.localPosition; }
    private set{ stick.cachedTransform.localPosition = value; }
  }
  public Vector3 StickBgPos {
    get { return stickbg.cachedTransform.position; }
    private set{ stickbg.cachedTransform.position = value; }
  }
  private float _maxRadius;
  /// <summary>
  /// Radius of the clamp circle as a share of the background height: a 100-unit-high background
  /// gives a radius of 55.
  /// </summary>
  private const float MAX_RADIUS_RATE = 0.55f;


  /// <summary>
  /// Expects the background sprite as this object's first child and the knob as the background's
  /// first child. It takes the camera from the UICamera under the nearest UIRoot.
  /// </summary>
  void Cache()
  {
    if( this.transform.childCount >= 1)
    {
      stickbg = this.transform.GetChild(0).GetComponent<UIBasicSprite>();
      if(stickbg.cachedTransform.childCount >= 1)
      {
        stick = stickbg.cachedTransform.GetChild(0).GetComponent<UIBasicSprite>();
      }
    }
    UIRoot root = this.transform.GetComponentInParent<UIRoot>();
    ui_camera = root.transform.GetComponentInChildren<UICamera>().cachedCamera;
  }
	// Use this for initialization
	void Awake () {

    if(stickbg == null || stick == null || ui_camera == null)
    {
      Cache();
    }
    // If any reference is still missing, the component disables itself, so Move never runs without
    // them.
    if(stickbg == null || stick == null || ui_camera == null)
    {
      this.enabled = false;
      return;
    }

    Velocity = Vector2.zero;
		_maxRadius = stickbg.height * MAX_RADIUS_RATE;
	}

  public void Show()
  {
    IsActive = true;
    StickBgPos = ui_camera.ScreenToWorldPoint(Input.mousePosition);
    StickLocalPos = Vector3.zero;
  }
  public void Hide()
  {
    IsActive = false;
    Velocity = Vector2.zero;
  }

	public void JoysticUpdate () {
      Move();
  }

  private void Move()
  {
		if (!IsActive)return;
    var pos = ui_camera.ScreenToWorldPoint(Input.mousePosition);

    StickPos = pos;

		//　中心からスティックの距離を取得
		var dist = Vector3.Distance(Vector3.zero, StickLocalPos);

		// Example: with radius 55, a knob at local (110, 0) is put back at (55, 0), keeping its
		// direction.
		if (dist > _maxRadius)
		{
			//　中心からスティックに向けての角度を取得
			var rad = CalcRadian(Vector3.zero, StickLocalPos);
			var vec = Vector3.zero;
			vec.x = _maxRadius * Mathf.Cos(rad);
			vec.y = _maxRadius * Mathf.Sin(rad);

      StickLocalPos = vec;
		}

		// Each axis is the knob offset divided by the radius, so Velocity stays within the unit
		// circle; the (55, 0) knob gives (1, 0).
		Velocity = new Vector2(StickLocalPos.x / _maxRadius, StickLocalPos.y / _maxRadius);

  }
	/// <summary>
	/// ラジアンを求める
	/// </summary>
	/// <param name="from">ベクトル始点</param>
	/// <param name="to">ベクトル終点</param>
	/// <returns>ラジアン</returns>
	private float CalcRadian(Vector3 from, Vector3 to)
	{
		var dx = to.x - from.x;
		var dy = to.y - from.y;
		var rad = Mathf.Atan2(dy, dx);

		return rad;
	}
}
