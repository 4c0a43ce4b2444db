/*
 * A button handler resets save data for the active stage's scene ID, then passes that ID to
 * CameraFade.Trans.
 */
using UnityEngine;

public class SaveDataInit : MonoBehaviour {

    public void OnInitBtn() {
        string value = SceneMerge.GetActiveSceneID("Stage", "d2");
        EscapeSystem.SaveDataUtility.InitData(value);
        CameraFade.Trans(0.2F, value);
    }

}
