/*
 * Drives a masked cutout on a UI graphic's material: the cutout range is written inverted as
 * _Range, and the graphic disables itself when the range reaches 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeImage : Graphic,IFade
{
	public float Range { get; private set;}

	[SerializeField]
	private Texture maskTexture;

	public void UpdateMaskCutout(float range)
	{
        enabled = true;
        material.SetFloat ("_Range", 1f-range);
        if (range == 0f) {
            enabled = false;
        }
	}
	public void UpdateMaskTexture(Texture texture)
    {
		material.SetTexture("_MaskTex", texture);
        material.SetColor("_Color", color);
	}
}
