// Stands in for UnityEngine.Collider and its 3D shapes. A collider is a shape on its GameObject's
// Transform (position, rotation, scale); bounds is the world box around it. Raycasts hit boxes
// by their world bounds and spheres exactly; like Unity, a ray that starts inside a collider does
// not hit it.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// The shape as a box in the Transform's local space.
        internal virtual void LocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.zero;
        }

        /// <summary>The world-space box around the collider.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 center, size;
                LocalBox(out center, out size);
                Transform t = transform;
                Vector3 half = size * 0.5f;
                var b = new Bounds(t.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                    b.Encapsulate(t.TransformPoint(center + corner));
                }
                return b;
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float distance;
            Vector3 normal;
            if (!IntersectRay(ray, out distance, out normal) || distance > maxDistance) return false;
            hitInfo.m_Collider = this;
            hitInfo.distance = distance;
            hitInfo.point = ray.GetPoint(distance);
            hitInfo.normal = normal;
            return true;
        }

        internal virtual bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
        {
            Bounds b = bounds;
            normal = Vector3.zero;
            distance = 0f;
            if (b.Contains(ray.origin)) return false;
            if (!b.IntersectRay(ray, out distance)) return false;
            // The face the ray came in through.
            Vector3 p = ray.GetPoint(distance) - b.center;
            Vector3 e = b.extents;
            float best = -1f;
            for (int i = 0; i < 3; i++)
            {
                float f = e[i] > 0f ? Math.Abs(p[i]) / e[i] : 1f;
                if (f > best)
                {
                    best = f;
                    normal = Vector3.zero;
                    // The normal always lies along a world axis of the bounding box, so a rotated
                    // box reports a world-axis normal where Unity reports the normal of the
                    // rotated face.
                    normal[i] = p[i] >= 0f ? 1f : -1f;
                }
            }
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            // The bounds getter transforms this cube's corners, unlike Unity's sphere bounds,
            // which use the radius times the largest scale on every axis: scale (2,1,1) gives
            // extents (1,0.5,0.5) here against (1,1,1) in Unity, and a 45° turn widens them to
            // about 0.71.
            s = Vector3.one * (radius * 2f);
        }

        float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }

        internal override bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 c = transform.TransformPoint(center);
            float r = WorldRadius();
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float q = oc.sqrMagnitude - r * r;
            if (q <= 0f) return false; // starts inside
            float disc = b * b - q;
            if (disc < 0f) return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f) return false;
            distance = t;
            normal = (ray.GetPoint(t) - c).normalized;
            return true;
        }
    }
}
