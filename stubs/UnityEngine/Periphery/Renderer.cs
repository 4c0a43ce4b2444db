// Stand-in for Unity's Renderer and SpriteRenderer: enabled, material, sorting, colour, sprite and world bounds; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material shared = new Material();

        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        // As in Unity, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (shared != null && shared.owner != this) shared = new Material(shared) { owner = this };
                return shared;
            }
            set
            {
                shared = value;
                if (value != null) value.owner = this;
            }
        }

        // The world-space box around what the renderer shows.
        public Bounds bounds => Shapes.WorldBox(transform, LocalBounds);
        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override Bounds LocalBounds => sprite != null ? sprite.bounds : base.LocalBounds;
    }
}
