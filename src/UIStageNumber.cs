/*
 * Shows the active stage's number in one of three ways chosen in the Inspector: the plain number
 * as label text, a sprite from the list, or a custom string from labels.
 */
using UnityEngine;
using System.Collections.Generic;
using Malee;

public class UIStageNumber : MonoBehaviour, UI.IUIObject
{
    public enum LabelType
    {
        LABEL,
        SPRITE,
        USER,
    }

    /// <summary>
    /// 該当ステージ番号
    /// </summary>
    [SerializeField]
    private UILabel number_label;

    [SerializeField]
    private UI2DSprite number_sprite;

    [SerializeField]
    private LabelType labeltype;

    [SerializeField]
    private List<string> labels;

    [SerializeField, Reorderable]
    private StageExtension.SpriteList sprites;

    public void Init(BaseGameManager _manager)
    {
        int stageno = SceneMerge.GetActiveSceneID();

        if (labeltype == LabelType.LABEL)
        {
            number_label.text = stageno.ToString();
        }
        else if (labeltype == LabelType.SPRITE)
        {
            // Stage IDs start at 1, so stage 3 uses sprites[2]; an ID beyond the list leaves the
            // current sprite unchanged.
            if (sprites.Count > stageno - 1)
                number_sprite.sprite2D = sprites[stageno - 1];
        }
        else if (labeltype == LabelType.USER)
        {
            // Uses the same 1-based mapping with no length check, so labels needs an entry for
            // every stage.
            number_label.text = labels[stageno - 1];
        }
    }
}
