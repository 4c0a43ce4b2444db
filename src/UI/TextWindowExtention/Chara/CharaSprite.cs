/*
 * Holds one character slot's body and face sprites, tagged by a position string, so the character
 * panel can toggle, swap and tint them. GrayScale dims an unselected slot with a gray tint and
 * restores it with white.
 */
using UnityEngine;
using System;
using UI.TextWindowExtention.Option;

namespace UI.TextWindowExtention.Chara {
  [Serializable]
  public class CharaSprite {
    [SerializeField]
    string point;
    [SerializeField]
    UI2DSprite img;
    [SerializeField]
    UI2DSprite face;
    UIAnchor anchor;

    public bool IsImgActive { get { return img.cachedGameObject.activeSelf; } set { img.SetActive( value ); } }
    public bool IsFaceActive { get { return face.cachedGameObject.activeSelf; } set { face.SetActive( value ); } }
    public string GetPointTag { get { return point; } }

    /// <summary>
    /// After the swap, the sprite is re-anchored and resized to the new sprite's pixel size.
    /// </summary>
    public Sprite SetImgSprite {
      set {
        img.sprite2D = value;
        img.UpdateAnchors();
        img.MakePixelPerfect();
      }
    }


    public void GrayScale(bool isgray) {
      if(img != null) {
        img.SetColor( isgray ? Color.gray : Color.white );
      }
    }

    public Sprite SetFaceSprite {
      set {
        face.sprite2D = value;
      }
    }
  }


}
