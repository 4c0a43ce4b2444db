/*
 * Manages the character slots beside the text window. Show highlights the slot whose point tag
 * matches the line, grays the rest, and loads the character and face sprites. It stores its
 * arguments so that ReShow can redraw after a mode change.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using UI.TextWindowExtention.Chara;

namespace UI {
  public class UITextWindowChara : MonoBehaviour {
    [SerializeField]
    List<CharaSprite> charas;

    /// <summary>
    /// Hides the body images only; face objects and gray tint are left unchanged.
    /// </summary>
    public void AllDisable() {
      charas.ForEach( chara =>
      {
        chara.IsImgActive = false;
      } );
    }
    EscapeSystem.TextDataAsset textasset;
    EscapeSystem.TextDataAsset.DataObj dataobj;
    public void ReShow() {

      if(textasset == null || dataobj == null) {
        return;
      }
      var chara = dataobj.charatag;

      Show( textasset, dataobj, chara );
    }

    static Action<CharaSprite> tw;
    public void Show(EscapeSystem.TextDataAsset _textasset, EscapeSystem.TextDataAsset.DataObj _dataobj , string charatag) {
      textasset = _textasset;
      dataobj = _dataobj;

      // With no matching slot nothing changes; if several slots share the point, only the first is
      // updated.
      var unselect = charas.Where( chara => chara.GetPointTag != dataobj.point ).ToList();
      var select = charas.Where( chara => chara.GetPointTag == dataobj.point ).FirstOrDefault();

      if(select != null) {
        // Image visibility follows CharaSwitch.IsChara, so in the other mode the slot still
        // updates but stays hidden.
        select.IsImgActive = CharaSwitch.IsChara;
        select.GrayScale( false );
        if(unselect != null) {
          for(int i = 0 ; i < unselect.Count ; i++) {
            unselect[i].GrayScale( true );
          };
        };

        var charaname = string.IsNullOrEmpty( charatag ) ? dataobj.charatag : charatag;
        var chardata = textasset.GetCharaData( charaname );
        if(chardata != null) {
          select.SetImgSprite = chardata.chara;
        }


        // The face is shown only when the line names one, and its sprite is loaded only if the
        // character data was found.
        select.IsFaceActive = !string.IsNullOrEmpty( dataobj.facetag );

        if(select.IsFaceActive && chardata != null) {
          select.SetFaceSprite = chardata.GetFaceSprite( dataobj.facetag );
        }
      }
    }
  }
}
