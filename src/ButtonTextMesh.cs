/*
 * Gives a button one text and color interface, whichever of a TextMesh or a TextMeshPro is
 * assigned to it.
 */
using UnityEngine;
using TMPro;


public class ButtonTextMesh : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer sprite;

    [SerializeField]
    private TextMesh textmesh;

    [SerializeField]
    private TextMeshPro textmeshpro;

    public SpriteRenderer GetSprite
    {
        get => sprite;
    }


    public TextMesh GetTextMesh
    {
        get => textmesh;
    }

    public TextMeshPro GetTextMeshPro
    {
        get => textmeshpro;
    }

    /// <summary>
    /// TextMesh takes precedence. When both are assigned, setting the value updates only the
    /// TextMesh, so the TextMeshPro keeps its old text. With neither assigned, the getter returns
    /// an empty string.
    /// </summary>
    public string Text
    {
        get
        {
            if(textmesh != null)
            {
                return textmesh.text;
            }

            if(textmeshpro != null)
            {
                return textmeshpro.text;
            }

            return string.Empty;
        }

        set
        {
            if(textmesh != null)
            {
                textmesh.text = value;
            }
            else if(textmeshpro != null)
            {
                textmeshpro.text = value;
            }
        }
    }


    /// <summary>
    /// Follows the same precedence as Text. Returns white when no text component is assigned.
    /// </summary>
    public Color color
    {
        get
        {
            if(textmesh != null)
            {
                return textmesh.color;
            }

            if(textmeshpro != null)
            {
                return textmeshpro.color;
            }

            return Color.white;
        }

        set
        {
            if(textmesh != null)
            {
                textmesh.color = value;
            }
            else if(textmeshpro != null)
            {
                textmeshpro.color = value;
            }

        }
    }
}
