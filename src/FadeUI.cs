/*
 * Renders a cutout mask by blitting a texture through a material with the given _Range into a
 * render texture, then toggling the Mask to refresh it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
[RequireComponent(typeof(Mask))]
public class FadeUI :MonoBehaviour,IFade
{
	public float Range { get; private set;}

	[SerializeField]
	private Material mat;
	[SerializeField]
	private RenderTexture rt;
	[SerializeField]
	private Texture texture;

	public void UpdateMaskCutout(float range)
	{
		mat.SetFloat ("_Range", range);
        Graphics.Blit (texture,rt,mat);

        var mask = this.GetComponent<Mask> ();
		mask.enabled = false;
		mask.enabled = true;
	}
}
