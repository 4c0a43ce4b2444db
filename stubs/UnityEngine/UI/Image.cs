// Stand-in for Unity UI's Image and RawImage: the sprite or texture shown.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        public override Texture mainTexture => sprite != null && sprite.texture != null ? sprite.texture : Texture2D.whiteTexture;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }

        public override Texture mainTexture => texture != null ? texture : Texture2D.whiteTexture;
    }
}
