/*
 * Links a settings slider to one sound category. OnChanged pushes the slider value to the audio
 * engine and stores it in PlayerPrefs under a key chosen per type.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGUIVolumeContents : MonoBehaviour
{
    /// <summary>
    /// 音量調節中
    /// </summary>

    [SerializeField]
    SoundType soundtype;

    // スライダーのオブジェクトをアサインしておく
    [SerializeField]
    Slider volume;

    public float Volume
    {
        get
        {
            return volume.value;
        }
        set
        {
            volume.value = value;
        }
    }

    string savetag;

    public void OnChanged()
    {
        // スライダーの値に連動して、エンジンボリュームをセットする
        switch (soundtype)
        {
            case SoundType.GLOBAL:
                savetag = "global_volume";
                AudioController.SetGlobalVolume(volume.value);
                break;
            case SoundType.BGM:
                savetag = "bgm_volume";
                AudioController.SetCategoryVolume("BGM", volume.value);
                break;
            case SoundType.SE:
                savetag = "se_volume";
                AudioController.SetCategoryVolume("SE", volume.value);
                // SE also drives the StageSE category, so both follow one slider.
                AudioController.SetCategoryVolume("StageSE", volume.value);
                break;
            default:
                break;
        }

        PlayerPrefs.SetFloat(savetag, volume.value);
    }

    enum SoundType
    {
        GLOBAL, BGM, SE
    }
}
