// Stand-in for Unity's Collider and BoxCollider: a local box whose world bounds 3D rays are tested against.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public Bounds bounds => Shapes.WorldBox(transform, LocalBox);
        internal virtual Bounds LocalBox => new Bounds(Vector3.zero, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBox => new Bounds(center, size);
    }
}
