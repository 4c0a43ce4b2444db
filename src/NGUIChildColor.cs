/*
 * Applies one colour to every assigned UI2DSprite and skips null entries, in the editor as well as
 * at runtime. The float overload builds the Color and delegates.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class NGUIChildColor : MonoBehaviour
{
    [SerializeField]
    List<UI2DSprite> childs;

    public void SetColor(float r, float g, float b, float a)
    {
        SetColor(new Color(r, g, b, a));
    }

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
