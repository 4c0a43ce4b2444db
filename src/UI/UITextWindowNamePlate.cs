/*
 * Name plate for the text window. It writes the speaker name wrapped in a configured prefix and
 * suffix, and keeps two plate sprites, one per character mode; Plate returns the one matching
 * CharaSwitch.IsChara.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UI.TextWindowExtention.Option;

namespace UI
{
  public class UITextWindowNamePlate : UITextWindowOption
  {
    [SerializeField]
    string addstart;
    [SerializeField]
    string addend;
    [SerializeField]
    UI2DSprite plate_chara;
    [SerializeField]
    UI2DSprite plate_nonechara;
    [SerializeField]
    List<PlateObj> plates;

    [Serializable]
    public class PlateObj
    {
      public string tag;
      public Sprite image;
    }

    public bool IsLabel { get { return label != null; } }

    /// <summary>
    /// The getter returns the stored text with the wrapper included; for example, with addstart "["
    /// and addend "]", setting "A" reads back "[A]".
    /// </summary>
    public override string Label {
      get {
        return label != null ? label.text : string.Empty;
      }
      set {
        if(label != null)
          label.text = addstart + value + addend;
      }
    }

    public UI2DSprite Plate
    {
      get
      {
        if(CharaSwitch.IsChara)
        {
          return plate_chara;
        };
        return plate_nonechara;
      }
    }

    /// <summary>
    /// Shows the plate for the current mode and hides the other one. It copies the other plate's
    /// sprite over, so the chosen plate keeps the last image; nothing happens unless both plates
    /// are assigned.
    /// </summary>
    public void PlateChange()
    {

      if(plate_chara == null || plate_nonechara == null)
      {
        return;
      };


      if(CharaSwitch.IsChara)
      {
        if(plate_nonechara.cachedGameObject.activeSelf)
        {
          plate_nonechara.SetActive( false );
        }
        plate_chara.sprite2D = plate_nonechara.sprite2D;
        plate_chara.SetActive( true );
      }
      else
      {
        if(plate_chara.cachedGameObject.activeSelf)
        {
          plate_chara.SetActive( false );
        }
        plate_nonechara.sprite2D = plate_chara.sprite2D;
        plate_nonechara.SetActive( true );
      };
    }

    /// <summary>
    /// Uses the first plate whose tag matches exactly; an unknown tag leaves the sprite unchanged.
    /// </summary>
    public void SetSprite(string platetag)
    {

      if(plates == null)
      {
        return;
      };

      for(int p = 0 ; p < plates.Count ; p++)
      {
        if(plates[p].tag == platetag)
        {
          Plate.sprite2D = plates[p].image;
          break;
        }
      }
    }
  }
}
