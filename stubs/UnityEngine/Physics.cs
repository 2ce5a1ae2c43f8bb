// Stand-in for the Unity engine's physics: there is no simulation; a raycast meets the enabled colliders of the
// layers asked for by their bounds; colliders and rigidbodies keep what the code sets and reads back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        public Vector3 relativeVelocity { get; }
        /// <summary>
        /// No collision is ever filled in here, so relativeVelocity stays zero and contacts stays
        /// empty.
        /// </summary>
        public ContactPoint[] contacts { get; } = new ContactPoint[0];
    }

    /// <summary>A collider keeps enabled, isTrigger and its shape; its bounds follow the transform.</summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal virtual Vector3 LocalSize { get { return Vector3.zero; } }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        public Bounds bounds
        {
            get
            {
                // Rotation is ignored: the box is the local size times the lossy scale, moved to
                // the transformed centre, whereas Unity's bounds enclose the rotated shape.
                Vector3 s = Vector3.Scale(transform.lossyScale, LocalSize);
                return new Bounds(transform.TransformPoint(LocalCenter), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
        /// <summary>The ray's entry into the collider's bounds within the distance (a ray that starts inside meets nothing, as in the engine).</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            // The ray is tested against that box only, so spheres, capsules and meshes are hit at
            // their box faces rather than on their true shapes as in Unity.
            hitInfo = new RaycastHit();
            Bounds b = bounds;
            Vector3 min = b.center - b.size * 0.5f, max = b.max;
            float near = 0f, far = maxDistance;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (d == 0f) { if (o < min[i] || o > max[i]) return false; continue; }
                float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > near) { near = t1; axis = i; }
                far = Math.Min(far, t2);
                if (near > far) return false;
            }
            if (axis < 0) return false;
            Vector3 normal = Vector3.zero;
            normal[axis] = ray.direction[axis] > 0f ? -1f : 1f;
            hitInfo = new RaycastHit { point = ray.GetPoint(near), normal = normal, collider = this };
            return true;
        }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalSize { get { return size; } }
        internal override Vector3 LocalCenter { get { return center; } }
    }
    public class SphereCollider : Collider
    {
        /// <summary>
        /// center here has no setter, unlike Unity's SphereCollider and CapsuleCollider, where it
        /// can be set; the same goes for the capsule's direction.
        /// </summary>
        public Vector3 center { get; }
        public float radius { get; set; } = 0.5f;
        internal override Vector3 LocalSize { get { return Vector3.one * radius * 2f; } }
        internal override Vector3 LocalCenter { get { return center; } }
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; } = 1;
        internal override Vector3 LocalSize
        {
            get { var s = Vector3.one * radius * 2f; s[direction] = Math.Max(height, radius * 2f); return s; }
        }
        internal override Vector3 LocalCenter { get { return center; } }
    }
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        internal override Vector3 LocalSize { get { return sharedMesh != null ? sharedMesh.bounds.size : Vector3.zero; } }
        internal override Vector3 LocalCenter { get { return sharedMesh != null ? sharedMesh.bounds.center : Vector3.zero; } }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    /// <summary>A rigidbody keeps its settings; with no simulation, velocity moves nothing on its own.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        /// <summary>
        /// mass is fixed at 1 and cannot be set, where Unity lets it be set.
        /// </summary>
        public float mass { get; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            // Velocity changes at once, while Unity applies the force at the next physics step.
            switch (mode)
            {
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
                case ForceMode.Force: velocity += force * Time.fixedDeltaTime / mass; break;
                default: velocity += force * Time.fixedDeltaTime; break;
            }
        }
    }

    /// <summary>Scene queries: a ray meets the enabled colliders of the shown objects on the layers of the mask.</summary>
    public static class Physics
    {
        static readonly HashSet<int> s_ignored = new HashSet<int>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }
        /// <summary>The hits, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out RaycastHit hit, maxDistance)) hits.Add(hit);
            // Unity's RaycastAll returns hits in no set order; here they are always sorted by
            // distance.
            hits.Sort((a, b) => Vector3.Distance(ray.origin, a.point).CompareTo(Vector3.Distance(ray.origin, b.point)));
            return hits.ToArray();
        }
        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
            // The pair is only recorded. With no simulation, nothing here reads it.
            if (ignore) s_ignored.Add(key); else s_ignored.Remove(key);
        }
    }
}
