// Stand-in for the Unity engine's physics: there is no physics world, so raycasts hit nothing;
// colliders and rigidbodies keep what the code sets and reads back.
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
                Vector3 s = Vector3.Scale(transform.lossyScale, LocalSize);
                return new Bounds(transform.TransformPoint(LocalCenter), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
        /// <summary>No physics world: a ray meets no collider.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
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
            switch (mode)
            {
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
                case ForceMode.Force: velocity += force * Time.fixedDeltaTime / mass; break;
                default: velocity += force * Time.fixedDeltaTime; break;
            }
        }
    }

    /// <summary>Scene queries: there is no physics world, so nothing is hit.</summary>
    public static class Physics
    {
        static readonly HashSet<int> s_ignored = new HashSet<int>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
            if (ignore) s_ignored.Add(key); else s_ignored.Remove(key);
        }
    }
}
