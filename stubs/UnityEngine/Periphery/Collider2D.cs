// Stand-in for Unity's Collider2D, BoxCollider2D and PolygonCollider2D: a local outline tested in world space.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        internal virtual Vector2[] LocalOutline => new Vector2[0];

        internal Vector2[] WorldOutline
        {
            get
            {
                var local = LocalOutline;
                var world = new Vector2[local.Length];
                for (int i = 0; i < local.Length; i++) world[i] = transform.TransformPoint(local[i] + offset);
                return world;
            }
        }

        // The world axis-aligned box around the outline, at the object's z.
        public Bounds bounds
        {
            get
            {
                var world = WorldOutline;
                float z = transform.position.z;
                if (world.Length == 0) return new Bounds(transform.position, Vector3.zero);
                var box = new Bounds(new Vector3(world[0].x, world[0].y, z), Vector3.zero);
                foreach (var p in world) box.Encapsulate(new Vector3(p.x, p.y, z));
                return box;
            }
        }

        public bool OverlapPoint(Vector2 point) => Shapes.Inside(WorldOutline, point);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Vector2[] LocalOutline
        {
            get
            {
                float x = size.x / 2f, y = size.y / 2f;
                return new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) };
            }
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        /// <summary>
        /// Only one path is kept here, unlike Unity's PolygonCollider2D, which can hold several
        /// paths (pathCount, SetPath) and whose points property is just the first of them.
        /// </summary>
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        internal override Vector2[] LocalOutline => (Vector2[])points.Clone();
    }
}
