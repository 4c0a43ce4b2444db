/*
 * On start, when the active scene ID is 8, replaces the assigned text with a fixed label and
 * adjusts its font size and spacing.
 */
using UnityEngine;
using TMPro;

public class SceneIDtoTextChange : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;

    private void Start()
    {
        if (text != null 
            && SceneMerge.GetActiveSceneID() == 8)
        {
            text.text = "ひんと";
            text.fontSize = 34;
            text.characterSpacing = -2;
        }
    }
}
