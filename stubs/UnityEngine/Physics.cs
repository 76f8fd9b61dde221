// Stand-in for the Unity engine: mesh colliders and the raycasts the scripts make against them.
namespace UnityEngine
{
    public class MeshCollider : Component
    {
        public Mesh sharedMesh;
        public bool convex;
        public bool enabled = true;

        /// <summary>
        /// Where the segment from a to b first crosses the mesh, as a fraction of its length; more
        /// than 1 when it misses. Both faces of a triangle are hit.
        /// </summary>
        internal float Cross(Vector3 a, Vector3 b)
        {
            // In the mesh's own space, where a fraction of the segment stays the same.
            Vector3 p = transform.InverseTransformPoint(a);
            Vector3 d = transform.InverseTransformPoint(b) - p;
            float best = float.MaxValue;
            Vector3 min = sharedMesh.bounds.min;
            Vector3 max = sharedMesh.bounds.max;
            float t0 = 0.0f;
            float t1 = 1.0f;
            if (!Slab(p.x, d.x, min.x, max.x, ref t0, ref t1) || !Slab(p.y, d.y, min.y, max.y, ref t0, ref t1)
                || !Slab(p.z, d.z, min.z, max.z, ref t0, ref t1))
            {
                return best;
            }

            Vector3[] v = sharedMesh.vertices;
            int[] tri = sharedMesh.triangles;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 e1 = v[tri[i + 1]] - v[tri[i]];
                Vector3 e2 = v[tri[i + 2]] - v[tri[i]];
                Vector3 h = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, h);
                if (Mathf.Abs(det) < 1e-9f)
                {
                    continue;
                }
                Vector3 s = p - v[tri[i]];
                float u = Vector3.Dot(s, h) / det;
                Vector3 q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(d, q) / det;
                float t = Vector3.Dot(e2, q) / det;
                if (u >= 0.0f && w >= 0.0f && u + w <= 1.0f && t >= 0.0f && t <= 1.0f && t < best)
                {
                    best = t;
                }
            }
            return best;
        }

        // Narrows the segment's range t0..t1 to one axis of the bounds, a little widened for flat meshes.
        static bool Slab(float p, float d, float min, float max, ref float t0, ref float t1)
        {
            const float margin = 1e-3f;
            if (Mathf.Abs(d) < 1e-9f)
            {
                return p >= min - margin && p <= max + margin;
            }
            float a = (min - margin - p) / d;
            float b = (max + margin - p) / d;
            t0 = Mathf.Max(t0, Mathf.Min(a, b));
            t1 = Mathf.Min(t1, Mathf.Max(a, b));
            return t0 <= t1;
        }
    }

    public struct RaycastHit
    {
        public MeshCollider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest enabled mesh collider, on a layer of the mask, that the ray crosses within
        /// maxDistance.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = ~0)
        {
            hitInfo = new RaycastHit();
            Vector3 end = origin + direction.normalized * maxDistance;
            float best = float.MaxValue;
            foreach (MeshCollider collider in Engine.Components<MeshCollider>())
            {
                if (collider.enabled && collider.sharedMesh && (layerMask & (1 << collider.gameObject.layer)) != 0)
                {
                    float t = collider.Cross(origin, end);
                    if (t <= 1.0f && t < best)
                    {
                        best = t;
                        hitInfo.collider = collider;
                    }
                }
            }
            return hitInfo.collider;
        }
    }
}
