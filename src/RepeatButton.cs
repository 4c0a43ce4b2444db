/*
 * Fires a registered action repeatedly while an NGUI button is held. OnPress, sent on press and on
 * release, records the state and, when isfirst is set, fires at once. Update fires again every
 * interval seconds while the button is held, active and not gray. Timing uses
 * Time.realtimeSinceStartup, so repeats continue while Time.timeScale is zero.
 */
using System;
using UnityEngine;

/// <summary>
/// ボタン押すと向こうクリック状態
/// </summary>
public class RepeatButton : MonoBehaviour {

    [SerializeField]
    private float interval = 0.2f;
    [SerializeField]
    private bool isfirst = true;
    [SerializeField]
    private UIBasicSprite button;
    public bool IsPressed { get; private set; }
    public bool IsActive
    {
        get
        {
            return button.cachedGameObject.activeSelf;
        }
        set
        {
            button.SetActive( value );
        }
    }
    public bool IsGray
    {
        get
        {
            // Gray means the sprite colour equals Color.gray exactly; any other tint allows
            // repeats.
            return button.color == Color.gray;
        }
    }
    private float nexttime;
    private Action pressevent;
    private Collider2D coll2d;
    /// <summary>
    /// Looks up the Collider2D on the button sprite on first use. Without one, the getter reports
    /// false and the setter does nothing.
    /// </summary>
    public bool IsColl2D
    {
        get
        {
            if( coll2d == null )
                coll2d = button.GetComponent<Collider2D>();
            return coll2d != null ? coll2d.enabled : false;
        }
        set
        {
            if( coll2d == null )
                coll2d = button.GetComponent<Collider2D>();
            if( coll2d != null )
                coll2d.enabled = value;
        }
    }
    // Use this for initialization
    void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
        // Example: with interval 0.2 and a press at 1.0 s, it fires at once when isfirst is set,
        // then on the first frames after about 1.2, 1.4 and so on until release.
        if( IsPressed && Time.realtimeSinceStartup > nexttime && IsActive && !IsGray )
        {
            nexttime = Time.realtimeSinceStartup + interval;
            if( pressevent != null )
                pressevent();
        }
	}

    void OnPress( bool pressed )
    {
        IsPressed = pressed;
        nexttime = Time.realtimeSinceStartup + interval;
        if (pressed && isfirst && pressevent != null)
            pressevent();
    }

    /// <summary>
    /// 2D円の判定と画像のアクティブの変更
    /// </summary>
    /// <param name="iscolor"></param>
    /// <param name="value"></param>
    public void SetActive( bool iscolor, bool value )
    {
        IsColl2D = value;
        button.SetActive( iscolor, value );
    }

    /// <summary>
    /// イベントセット
    /// </summary>
    /// <param name="action"></param>
    public void SetEvent( Action action )
    {
        // Replaces any earlier action; only one is kept.
        pressevent = () =>
        {
            action();
        };
    }
}
