// Stand-in helper for Unity's shape queries: local boxes and outlines carried into world space.
using System;

namespace UnityEngine
{
    static class Shapes
    {
        // The world axis-aligned box around a local box of t.
        internal static Bounds WorldBox(Transform t, Bounds local)
        {
            Vector3 lo = local.min, hi = local.max;
            var box = new Bounds(t.TransformPoint(lo), Vector3.zero);
            for (int i = 1; i < 8; i++)
                box.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
            return box;
        }

        // Crossing-number test of p against a closed outline in the xy plane.
        internal static bool Inside(Vector2[] outline, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = outline.Length - 1; i < outline.Length; j = i++)
            {
                Vector2 a = outline[i], b = outline[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }

        // Distance along the unit direction d from o to the first edge of the outline; infinity when missed.
        internal static float RayToOutline(Vector2[] outline, Vector2 o, Vector2 d)
        {
            float best = float.PositiveInfinity;
            for (int i = 0, j = outline.Length - 1; i < outline.Length; j = i++)
            {
                Vector2 a = outline[j], e = outline[i] - outline[j];
                float den = d.x * e.y - d.y * e.x;
                if (Math.Abs(den) < 1e-9f) continue;
                float t = ((a.x - o.x) * e.y - (a.y - o.y) * e.x) / den;
                float s = ((a.x - o.x) * d.y - (a.y - o.y) * d.x) / den;
                if (t >= 0f && s >= 0f && s <= 1f && t < best) best = t;
            }
            return best;
        }

        // Distance along ray r to where it enters box b (0 when it starts inside); infinity when missed.
        internal static float RayToBox(Ray r, Bounds b)
        {
            float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
            float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
            float near = 0f, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return float.PositiveInfinity;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return float.PositiveInfinity;
            }
            return near;
        }
    }
}
