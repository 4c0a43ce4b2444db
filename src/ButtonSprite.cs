/*
 * Wraps a button's SpriteRenderer and Collider2D so that callers can change its look and switch it
 * on and off for taps.
 */
using UnityEngine;

public class ButtonSprite : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer render;

    [SerializeField]
    private Collider2D coll2d;

    [SerializeField]
    private GameObject _self;

    public GameObject self
    {
        get => _self;
    }


    public float starttime
    {
        get; set;
    }

    public bool IsUpdate{ get; set; }

    /// <summary>
    /// GetSprite and color assume render is assigned. IsRender and IsColl instead report false and
    /// ignore writes when their component is missing.
    /// </summary>
    public Sprite GetSprite
    {
        get => this.render.sprite;

        set
        {
            this.render.sprite = value;
        }
    }

    public Color color
    {
        get => this.render.color;
        set => this.render.color = value;
    }
    
    
    public bool IsRender
    {
        get => this.render != null ? this.render.enabled : false;
        set
        {
            if(this.render != null)
            {
                this.render.enabled = value;
            }
        }
    }

    public bool IsColl
    {
        get => this.coll2d != null ? this.coll2d.enabled : false;
        set
        {
            if(this.coll2d != null) 
            {
                this.coll2d.enabled = value;
            }
        }
    }
}
