// Stand-in for Unity's Physics.Raycast and RaycastHit, against the world bounds of enabled 3D colliders on active objects.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        // The nearest box the ray enters; a ray that starts inside a box meets it at distance 0.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d = Shapes.RayToBox(ray, c.bounds);
                if (d <= maxDistance && d < best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                }
            }
            return hitInfo.collider != null;
        }
    }
}
