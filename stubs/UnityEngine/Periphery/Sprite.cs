// Stand-in for Unity's Sprite: a named blank placeholder of a given size in world units.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Bounds bounds { get; private set; }
        public Texture2D texture { get; private set; }

        // For the host and tests: a sprite centred on its pivot, width x height world units (100 pixels each).
        public static Sprite Create(string name, float width = 1f, float height = 1f)
        {
            var texture = new Texture2D((int)(width * 100f), (int)(height * 100f)) { name = name };
            return new Sprite { name = name, texture = texture, bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0f)) };
        }
    }
}
