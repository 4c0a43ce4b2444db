// Stand-in for Unity UI's Graphic and MaskableGraphic: colour, material and texture kept; nothing is drawn.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        Material assigned;

        public virtual Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;

        // Each graphic gets a material of its own on first use unless one is assigned.
        public virtual Material material { get => assigned ??= new Material(); set => assigned = value; }
        public virtual Texture mainTexture => Texture2D.whiteTexture;
    }

    public abstract class MaskableGraphic : Graphic { }
}
