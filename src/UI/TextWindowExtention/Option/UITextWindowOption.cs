/*
 * Base for text-window parts: body toggles visibility, and Label reads or writes the optional
 * UILabel's text, returning empty and ignoring writes when none is assigned.
 */
using UnityEngine;

namespace UI.TextWindowExtention.Option
{
  public class UITextWindowOption : MonoBehaviour
  {
    [SerializeField]
    protected GameObject body;
    [SerializeField]
    protected UILabel label;

    public bool IsActive { get { return body.activeSelf; } set { body.SetActive( value ); } }
    public virtual string Label
    {
      get { return label != null ? label.text : string.Empty; }
      set { if(label != null) label.text = value; }
    }

    public UILabel GetLabel { get { return label; } }
  }
}
