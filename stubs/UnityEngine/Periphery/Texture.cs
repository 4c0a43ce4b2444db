// Stand-in for Unity's Texture, Texture2D, RenderTexture and Graphics: sized placeholders, no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        static Texture2D white;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public static Texture2D whiteTexture => white ??= new Texture2D(4, 4) { name = "UnityWhite" };
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public static class Graphics
    {
        // Nothing is drawn: a blit through a material leaves no trace to keep.
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
}
