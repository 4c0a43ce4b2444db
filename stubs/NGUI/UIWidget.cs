// Stand-in for NGUI's UIRect, UIWidget, UIBasicSprite, UISprite, UIAtlas, UISpriteData and UI2DSprite: size, pivot, colour and sprite kept; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public GameObject cachedGameObject => gameObject;
    public Transform cachedTransform => transform;

    // Brings this rect's anchoring up to date: the UIAnchor components on the same object place it again.
    public void UpdateAnchors()
    {
        foreach (var anchor in GetComponents<UIAnchor>()) anchor.AnchorUpdate();
    }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    [SerializeField] Color mColor = Color.white;
    [SerializeField] Pivot mPivot = Pivot.Center;
    [SerializeField] int mWidth = 100;
    [SerializeField] int mHeight = 100;

    // While not Free, setting one side sets the other to keep aspectRatio, the ratio of the last size set while Free.
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    public float aspectRatio = 1f;

    public Color color { get => mColor; set => mColor = value; }
    public float alpha { get => mColor.a; set => mColor = new Color(mColor.r, mColor.g, mColor.b, value); }
    public Pivot pivot { get => mPivot; set => mPivot = value; }

    public int width
    {
        get => mWidth;
        set => SetSize(value, keepAspectRatio == AspectRatioSource.Free ? mHeight : Mathf.RoundToInt(value / aspectRatio));
    }

    public int height
    {
        get => mHeight;
        set => SetSize(keepAspectRatio == AspectRatioSource.Free ? mWidth : Mathf.RoundToInt(value * aspectRatio), value);
    }

    protected void SetSize(int w, int h)
    {
        mWidth = w;
        mHeight = h;
        if (keepAspectRatio == AspectRatioSource.Free && h != 0) aspectRatio = (float)w / h;
    }

    // Sets the widget to the native pixel size of what it shows; a plain widget shows nothing of its own.
    public virtual void MakePixelPerfect() { }
}

public abstract class UIBasicSprite : UIWidget
{
    [SerializeField] float mFillAmount = 1f;

    public float fillAmount { get => mFillAmount; set => mFillAmount = Mathf.Clamp01(value); }

    // Native size in pixels; the aspect ratio is taken from it whatever keepAspectRatio says.
    protected void SetNativeSize(int w, int h)
    {
        var keep = keepAspectRatio;
        keepAspectRatio = AspectRatioSource.Free;
        SetSize(w, h);
        keepAspectRatio = keep;
    }
}

// One sprite of an atlas: its name and native size in pixels.
[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int width;
    public int height;
}

// The host fills spriteList with the atlas's sprites.
public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name) => spriteList.Find(s => s.name == name);
}

public class UISprite : UIBasicSprite
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;

    public UIAtlas atlas { get => mAtlas; set => mAtlas = value; }
    public string spriteName { get => mSpriteName; set => mSpriteName = value; }

    public override void MakePixelPerfect()
    {
        UISpriteData data = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
        if (data != null) SetNativeSize(data.width, data.height);
    }
}

public class UI2DSprite : UIBasicSprite
{
    [SerializeField] Sprite mSprite;

    public Sprite sprite2D { get => mSprite; set => mSprite = value; }

    // The sprite's texture is its own pixel size (see Sprite.Create).
    public override void MakePixelPerfect()
    {
        if (mSprite != null && mSprite.texture != null) SetNativeSize(mSprite.texture.width, mSprite.texture.height);
    }
}
