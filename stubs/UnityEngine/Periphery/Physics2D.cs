// Stand-in for Unity's Physics2D queries and RaycastHit2D, against enabled 2D colliders on active objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        // Candidates in the order a tie is settled: lowest world z first (nearest a camera looking along +z),
        // then in the order FindObjectsOfType gives (creation order).
        static IEnumerable<Collider2D> Candidates(int layerMask) =>
            Object.FindObjectsOfType<Collider2D>()
                .Where(c => c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0)
                .OrderBy(c => c.transform.position.z);

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) =>
            Candidates(layerMask).FirstOrDefault(c => c.OverlapPoint(point));

        // A collider holding the origin is met at distance 0; a zero direction only finds those.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hit = new RaycastHit2D();
            float best = float.PositiveInfinity, length = direction.magnitude;
            foreach (var c in Candidates(layerMask))
            {
                var outline = c.WorldOutline;
                float d = Shapes.Inside(outline, origin) ? 0f
                    : length > 0f ? Shapes.RayToOutline(outline, origin, direction / length) : float.PositiveInfinity;
                if (d <= distance && d < best)
                {
                    best = d;
                    hit = new RaycastHit2D { collider = c, distance = d, point = length > 0f ? origin + direction / length * d : origin };
                }
            }
            return hit;
        }
    }
}
