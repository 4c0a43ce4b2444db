/*
 * Plain text-window label with no behavior beyond its base.
 */
using UnityEngine;
using UI.TextWindowExtention.Option;

namespace UI
{
  public class UITextWindowLabel : UITextWindowOption
  {
  }
}
