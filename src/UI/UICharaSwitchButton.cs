/*
 * Keeps a global character-view flag and a toggle button for it. CharaSwitch loads the flag before
 * the first scene, defaulting to true, and Change flips it and saves it. The button's Init aligns
 * its slider tween and tint with the saved flag. OnSwitch animates, flips the flag, recolours,
 * closes any open text window and raises buttonevent.
 */
using UnityEngine;

namespace UI
{
    public class CharaSwitch
    {
        public static bool IsChara { get; private set; }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void Init()
        {
            IsChara = PlayerPrefs.GetInt("ischara", 1) == 1; //(ゲーム開始時はさくら視点)
        }

        public static void Change()
        {
            IsChara = !IsChara;
            PlayerPrefs.SetInt("ischara", IsChara ? 1 : 0);
        }
    }

    public class UICharaSwitchButton : MonoBehaviour, IUIObject
    {
        [SerializeField]
        TweenPosition sliderbutton;
        [SerializeField]
        NGUIChildColor charaswitch;

        bool isswitch;
        public event System.Action buttonevent;
        BaseGameManager manager;

        UnityEngine.Vector3 from_point;
        UnityEngine.Vector3 to_point;
        float duration;


        public void Init(BaseGameManager _manager)
        {
            manager = _manager;

            if (sliderbutton != null)
            {
                from_point = sliderbutton.from;
                to_point = sliderbutton.to;
                duration = sliderbutton.duration;

                // When the saved flag is false, the tween's ends are swapped and the knob is
                // placed at the original end, so the slider starts in the other position.
                if (!CharaSwitch.IsChara)
                {
                    sliderbutton.ResetToBeginning();
                    sliderbutton.from = to_point;
                    sliderbutton.to = from_point;
                    sliderbutton.duration = duration;
                    sliderbutton.enabled = false;
                    sliderbutton.cachedTransform.localPosition = to_point;
                }
            }

            if (charaswitch != null)
            {
                // Gray tint when the flag is false, white when it is true.
                charaswitch.SetColor(!CharaSwitch.IsChara ? Color.gray : Color.white);
            }
        }

        public void OnSwitch()
        {
            AudioController.Play("btn");
            isswitch = !isswitch;

            if (sliderbutton != null)
            {
                // isswitch starts false on each load and only picks the tween direction; the saved
                // state lives in CharaSwitch.
                sliderbutton.Play(isswitch);
            }

            CharaSwitch.Change();

            if (charaswitch != null)
            {
                charaswitch.SetColor(!CharaSwitch.IsChara ? Color.gray : Color.white);
            }

            if (manager.GetTextWindow != null)
            {
                if (manager.GetTextWindow.IsActive)
                {
                    manager.GetTextWindow.OnClose_NoSound();
                }
            }

            if (buttonevent != null)
            {
                buttonevent();
            }
        }

        public void SliderTweenFinish()
        {
        }
    }
}
