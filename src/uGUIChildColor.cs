/*
 * Sets one color on every Graphic in a serialized list. ExecuteInEditMode lets it run in the
 * editor, and a null list or entries are skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[ExecuteInEditMode]
public class uGUIChildColor : MonoBehaviour
{
    [SerializeField]
    List<Graphic> childs;

    public void SetColor(Color color)
    {
        if (childs == null)
        {
            return;
        }

        for (int i = 0; i < childs.Count; i++)
        {
            if (childs[i] != null)
            {
                childs[i].color = color;
            }
        }
    }
}
