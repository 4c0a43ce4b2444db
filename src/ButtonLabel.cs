/*
 * Exposes the sprite and tint of a button label's SpriteRenderer. Both properties assume the
 * renderer is assigned.
 */
using UnityEngine;
using TMPro;


public class ButtonLabel : MonoBehaviour 
{
    [SerializeField]
    private SpriteRenderer label;

    public Sprite LabelSprite
    {
        get => label.sprite;
        set => label.sprite = value;
    }

    public Color SpriteColor
    {
        get => label.color;
        set => label.color = value;
    }
}
