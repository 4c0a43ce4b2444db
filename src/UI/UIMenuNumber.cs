/*
 * Shows the current stage ID as two digit sprites, with the ones digit on the first sprite and the
 * tens digit on the second.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UI
{
    public class UIMenuNumber : MonoBehaviour,IUIObject
    {
        [SerializeField]
        private List<UISprite> stageids;

        public void Init(BaseGameManager _manager)
        {
            // "d2" pads the ID to at least two digits, so stage 7 becomes "07", giving onesdigit 7
            // and tensdigit 0.
            string numstr = SceneMerge.GetActiveSceneID().ToString("d2");

            int onesdigit = 0;

            int tensdigit = 0;

            int.TryParse(numstr[1].ToString(), out onesdigit);
            int.TryParse(numstr[0].ToString(), out tensdigit);

            // Each digit is padded again, so a 7 selects the sprite name built with "07".
            stageids[0].spriteName = SpriteName(onesdigit.ToString("d2"));
            stageids[1].spriteName = SpriteName(tensdigit.ToString("d2"));
        }

        string SpriteName(string spritename)
        {
            return PublicMethod.StringBuild("menu_number_", spritename);
        }
    }
}
