// Stands in for the Unity engine: the few engine types that the NGUI stand-in names (cameras,
// colliders, textures and materials as plain components and objects, and the small value types
// Vector4, Rect, LayerMask and RaycastHit).
namespace UnityEngine
{
    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct LayerMask
    {
        int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
    }

    public class Texture : Object { }
    public class Material : Object { }

    public sealed class Camera : Behaviour
    {
        public int cullingMask { get; set; } = -1;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }
}
