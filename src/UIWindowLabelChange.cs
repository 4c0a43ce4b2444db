/*
 * Picks one of two dialogue labels by CharaSwitch.IsChara. Each read of Label copies the other
 * label's text into the chosen one and deactivates the other, so callers activate the returned
 * label themselves.
 */
using UnityEngine;

public class UIWindowLabelChange:MonoBehaviour
{
  [SerializeField]
  UI.UITextWindowLabel label_chara;
  [SerializeField]
  UI.UITextWindowLabel label_nonechara;

  public UI.UITextWindowLabel Label
  {
    get
    {
      if(UI.CharaSwitch.IsChara)
      {
        label_chara.Label = label_nonechara.Label;

        label_nonechara.IsActive = false;
        return label_chara;
      };


      label_nonechara.Label = label_chara.Label;

      label_chara.IsActive = false;
      return label_nonechara;
    }
  }
  public UI.UITextWindowLabel GetNarrationLabel { get { return label_nonechara; } }

}
