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
            string numstr = SceneMerge.GetActiveSceneID().ToString("d2");

            int val1 = 0;

            int val2 = 0;

            int.TryParse(numstr[1].ToString(), out val1);
            int.TryParse(numstr[0].ToString(), out val2);

            stageids[0].spriteName = SpriteName(val1.ToString("d2"));
            stageids[1].spriteName = SpriteName(val2.ToString("d2"));
        }

        string SpriteName(string spritename)
        {
            return PublicMethod.StringBuild("menu_number_", spritename);
        }
    }
}
