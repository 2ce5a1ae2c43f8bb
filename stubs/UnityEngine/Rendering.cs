// Stand-in for the Unity engine's rendering: nothing is drawn; cameras do their projection math for
// real, and materials, textures, meshes and renderers keep what the code sets and reads back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    [Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }
        /// <summary>
        /// This always gives the same camera as main, unlike Unity, where current is the camera now
        /// rendering and is null outside rendering callbacks.
        /// </summary>
        public static Camera current { get { return main; } }
        public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>(); } }

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        /// <summary>
        /// The near clip plane is fixed at 0.3 and has no setter here, unlike Unity, where it can
        /// be set; depth below is likewise read-only here.
        /// </summary>
        public float nearClipPlane { get; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public DepthTextureMode depthTextureMode { get; set; }
        public bool allowMSAA { get; set; } = true;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        float m_aspect = -1f;
        /// <summary>
        /// Unlike Unity, aspect has no setter here, so m_aspect stays at -1. Aspect is then always
        /// pixel width over pixel height, or 1 when the height is zero.
        /// </summary>
        public float aspect
        {
            get { return m_aspect > 0f ? m_aspect : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; }
        }
        public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        /// <summary>
        /// Render does nothing here, while Unity renders the camera's view into its target.
        /// </summary>
        public void Render() { }

        // Half the view's height and width at camera-space depth z.
        void HalfSize(float z, out float hw, out float hh)
        {
            hh = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            hw = hh * aspect;
        }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            HalfSize(c.z, out float hw, out float hh);
            if (hw == 0f || hh == 0f) return new Vector3(0.5f, 0.5f, c.z);
            return new Vector3(0.5f + c.x / (2f * hw), 0.5f + c.y / (2f * hh), c.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            HalfSize(position.z, out float hw, out float hh);
            var c = new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z);
            return transform.position + transform.rotation * c;
        }
        public Vector3 ScreenToViewportPoint(Vector3 p)
        {
            Rect r = pixelRect;
            return new Vector3(r.width != 0 ? (p.x - r.x) / r.width : 0f, r.height != 0 ? (p.y - r.y) / r.height : 0f, p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        /// <summary>Shaders are known by name; every name is found (nothing is compiled).</summary>
        public static Shader Find(string name) { return string.IsNullOrEmpty(name) ? null : new Shader { name = name }; }
        public static int PropertyToID(string name)
        {
            lock (s_ids)
            {
                if (!s_ids.TryGetValue(name, out int id)) s_ids[name] = id = s_ids.Count + 1;
                return id;
            }
        }
        internal static string NameOf(int id) { lock (s_ids) return s_ids.FirstOrDefault(p => p.Value == id).Key; }
        /// <summary>
        /// Every shader reports queue 2000 here, unlike Unity, where the queue comes from the
        /// shader's own queue tag.
        /// </summary>
        public int renderQueue { get; } = 2000;
    }

    /// <summary>A material keeps its shader and the properties set on it; "_Color" and "_MainTex" back color and mainTexture.</summary>
    public class Material : Object
    {
        internal readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
        int m_renderQueue = -1;
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader; name = source.name; m_renderQueue = source.m_renderQueue;
            foreach (var p in source.m_props) m_props[p.Key] = p.Value;
        }
        internal override Object CloneAsset() { return new Material(this); }
        public Shader shader { get; set; }
        public int renderQueue { get { return m_renderQueue >= 0 ? m_renderQueue : shader != null ? shader.renderQueue : 2000; } set { m_renderQueue = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

        T Get<T>(string name, T none) { return name != null && m_props.TryGetValue(name, out object v) && v is T t ? t : none; }
        public bool HasProperty(string name) { return name != null && m_props.ContainsKey(name); }
        public bool HasProperty(int id) { return HasProperty(Shader.NameOf(id)); }
        public void SetColor(string name, Color value) { m_props[name] = value; }
        public void SetColor(int id, Color value) { SetColor(Shader.NameOf(id), value); }
        public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : Color.clear); }
        public Color GetColor(int id) { return GetColor(Shader.NameOf(id)); }
        public void SetFloat(string name, float value) { m_props[name] = value; }
        public void SetFloat(int id, float value) { SetFloat(Shader.NameOf(id), value); }
        public float GetFloat(string name) { return Get(name, 0f); }
        public float GetFloat(int id) { return GetFloat(Shader.NameOf(id)); }
        public void SetInt(string name, int value) { m_props[name] = (float)value; }
        public void SetInt(int id, int value) { SetInt(Shader.NameOf(id), value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int id) { return GetInt(Shader.NameOf(id)); }
        public void SetTexture(string name, Texture value) { m_props[name] = value; }
        public void SetTexture(int id, Texture value) { SetTexture(Shader.NameOf(id), value); }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTextureOffset(string name, Vector2 value) { m_props[name + "_ST.offset"] = value; }
        public void SetTextureOffset(int id, Vector2 value) { SetTextureOffset(Shader.NameOf(id), value); }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { m_props[name + "_ST.scale"] = value; }
        public void SetTextureScale(int id, Vector2 value) { SetTextureScale(Shader.NameOf(id), value); }
        public void CopyPropertiesFromMaterial(Material mat) { if (mat != null) foreach (var p in mat.m_props) m_props[p.Key] = p.Value; }
    }

    /// <summary>Per-renderer property overrides, kept as set.</summary>
    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
        public void SetColor(int id, Color value) { m_props[Shader.NameOf(id) ?? id.ToString()] = value; }
        public void SetFloat(int id, float value) { m_props[Shader.NameOf(id) ?? id.ToString()] = value; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>A texture keeps its pixels in memory.</summary>
    public class Texture2D : Texture
    {
        Color[] m_pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// Unlike Unity, which allocates a mip chain when mipChain is true, mipChain is ignored
        /// here. No chain is stored, and GetPixels(miplevel) works out any level from the full-size
        /// pixels when asked.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            base.width = width; base.height = height; this.format = format;
            m_pixels = new Color[Math.Max(0, width * height)];
        }
        public TextureFormat format { get; private set; }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = color; }
        public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
        /// <summary>The pixels of a mip level: level n is the texture halved n times (at least 1x1), each pixel the mean of the block it covers.</summary>
        public Color[] GetPixels(int miplevel)
        {
            if (miplevel <= 0) return GetPixels();
            int w = Math.Max(1, width >> miplevel), h = Math.Max(1, height >> miplevel);
            int bw = Math.Max(1, width / w), bh = Math.Max(1, height / h);
            var result = new Color[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    float r = 0f, g = 0f, b = 0f, a = 0f; int n = 0;
                    for (int sy = y * bh; sy < Math.Min(height, (y + 1) * bh); sy++)
                        for (int sx = x * bw; sx < Math.Min(width, (x + 1) * bw); sx++)
                        {
                            Color c = m_pixels[sy * width + sx];
                            r += c.r; g += c.g; b += c.b; a += c.a; n++;
                        }
                    result[y * w + x] = n == 0 ? Color.clear : new Color(r / n, g / n, b / n, a / n);
                }
            return result;
        }
        /// <summary>The colour at normalized coordinates (u, v), blended from the four nearest pixels.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            if (width <= 0 || height <= 0) return Color.clear;
            float fx = Mathf.Clamp01(u) * width - 0.5f, fy = Mathf.Clamp01(v) * height - 0.5f;
            int x0 = Math.Max(0, (int)Math.Floor(fx)), y0 = Math.Max(0, (int)Math.Floor(fy));
            int x1 = Math.Min(width - 1, x0 + 1), y1 = Math.Min(height - 1, y0 + 1);
            float tx = fx - x0, ty = fy - y0;
            Color bottom = Color.Lerp(m_pixels[y0 * width + x0], m_pixels[y0 * width + x1], tx);
            return Color.Lerp(bottom, Color.Lerp(m_pixels[y1 * width + x0], m_pixels[y1 * width + x1], tx), ty);
        }
        /// <summary>
        /// Here only the overlapping part is copied, and a short array leaves the remaining pixels
        /// as they were. Unity instead reports an error when the array is smaller than width times
        /// height.
        /// </summary>
        public void SetPixels(Color[] colors) { if (colors != null) Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length)); }
        /// <summary>
        /// Apply does nothing here, while Unity uploads the pixels to the GPU. Pixels set here can
        /// already be read back at once, and updateMipmaps has no effect because mip levels are
        /// computed on read.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        /// <summary>Reads from the screen: nothing is drawn, so the pixels read are clear.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.clear);
        }
        /// <summary>The pixels as a PNG file (8-bit RGBA, rows from the top as PNG stores them).</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new System.IO.MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 c = m_pixels[y * width + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            byte[] data = raw.ToArray();
            var z = new System.IO.MemoryStream();
            z.WriteByte(0x78); z.WriteByte(0x9C);
            using (var d = new System.IO.Compression.DeflateStream(z, System.IO.Compression.CompressionLevel.Optimal, true)) d.Write(data, 0, data.Length);
            uint a = 1, b = 0;
            foreach (byte v in data) { a = (a + v) % 65521; b = (b + a) % 65521; }
            WriteBE(z, (b << 16) | a);
            var png = new System.IO.MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new System.IO.MemoryStream();
            WriteBE(ihdr, (uint)width); WriteBE(ihdr, (uint)height);
            ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", ihdr.ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void WriteBE(System.IO.Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static void Chunk(System.IO.Stream s, string type, byte[] data)
        {
            WriteBE(s, (uint)data.Length);
            byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
            s.Write(t, 0, 4); s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte[] part in new[] { t, data })
                foreach (byte v in part) { crc ^= v; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1; }
            WriteBE(s, ~crc);
        }
    }

    /// <summary>A renderer keeps its materials (an instance is made on first access of material/materials, as the engine does).</summary>
    public class Renderer : Component
    {
        Material[] m_shared = new Material[0];
        bool m_instanced;
        MaterialPropertyBlock m_block;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// Here bounds is always an empty box at the transform's position, unlike Unity, which
        /// gives the world-space box around what the renderer draws.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public Material sharedMaterial { get { return m_shared.Length > 0 ? m_shared[0] : null; } set { m_shared = value != null ? new[] { value } : new Material[0]; m_instanced = false; } }
        public Material[] sharedMaterials { get { return (Material[])m_shared.Clone(); } set { m_shared = value != null ? (Material[])value.Clone() : new Material[0]; m_instanced = false; } }
        public Material material { get { Instance(); return sharedMaterial; } set { sharedMaterial = value; m_instanced = true; } }
        public Material[] materials { get { Instance(); return sharedMaterials; } set { sharedMaterials = value; m_instanced = true; } }
        void Instance()
        {
            if (m_instanced) return;
            m_shared = m_shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
            m_instanced = true;
        }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { m_block = properties; }
        internal override void ResetForClone() { base.ResetForClone(); m_instanced = false; }
    }
    public class MeshRenderer : Renderer { }
    /// <summary>Text drawn in the world: keeps the text it is given.</summary>
    public sealed class TextMesh : Component
    {
        public string text { get; set; }
    }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform rootBone { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
    }
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public bool autodestruct { get; set; }
        public void Clear() { }
    }
    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];
        internal override void ResetForClone() { base.ResetForClone(); m_positions = (Vector3[])m_positions.Clone(); }
        public int positionCount { get { return m_positions.Length; } set { Array.Resize(ref m_positions, value); } }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
    }

    /// <summary>A mesh keeps its vertex data.</summary>
    public sealed class Mesh : Object
    {
        readonly Dictionary<int, List<Vector2>> m_uvs = new Dictionary<int, List<Vector2>>();
        readonly List<int[]> m_subMeshes = new List<int[]> { new int[0] };
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Color[] colors { get; set; } = new Color[0];
        public Vector2[] uv { get { return GetUV(0); } set { m_uvs[0] = new List<Vector2>(value ?? new Vector2[0]); } }
        Vector2[] GetUV(int channel) { return m_uvs.TryGetValue(channel, out var l) ? l.ToArray() : new Vector2[0]; }
        public int[] triangles { get { return m_subMeshes.SelectMany(s => s).ToArray(); } set { m_subMeshes.Clear(); m_subMeshes.Add(value ?? new int[0]); } }
        public int subMeshCount
        {
            get { return m_subMeshes.Count; }
            set { while (m_subMeshes.Count < value) m_subMeshes.Add(new int[0]); if (value >= 0 && m_subMeshes.Count > value) m_subMeshes.RemoveRange(value, m_subMeshes.Count - value); }
        }
        public Bounds bounds { get; set; }
        /// <summary>
        /// A mesh here always reports itself readable, while in Unity this depends on the mesh's
        /// import or upload settings.
        /// </summary>
        public bool isReadable { get { return true; } }
        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; colors = new Color[0]; m_uvs.Clear(); triangles = new int[0]; }
        public int[] GetTriangles(int submesh) { return (int[])m_subMeshes[submesh].Clone(); }
        /// <summary>
        /// Here an index past the last submesh grows subMeshCount to fit, and indices are never
        /// checked against the vertex count. Unity instead reports an error for a submesh index out
        /// of range.
        /// </summary>
        public void SetTriangles(int[] tris, int submesh) { if (submesh >= m_subMeshes.Count) subMeshCount = submesh + 1; m_subMeshes[submesh] = tris ?? new int[0]; }
        public void SetUVs(int channel, List<Vector2> uvs) { m_uvs[channel] = new List<Vector2>(uvs); }
        public void GetUVs(int channel, List<Vector2> uvs) { uvs.Clear(); if (m_uvs.TryGetValue(channel, out var l)) uvs.AddRange(l); }
        /// <summary>
        /// No normals are computed here, unlike Unity, which derives them from the triangles. The
        /// normals array is only resized to the vertex count, filled with zero vectors, and it is
        /// left untouched when the lengths already match.
        /// </summary>
        public void RecalculateNormals() { if (normals.Length != vertices.Length) normals = new Vector3[vertices.Length]; }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_mesh;
        public Mesh mesh { get { if (m_mesh == null) m_mesh = new Mesh(); return m_mesh; } set { m_mesh = value; } }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static float ambientIntensity { get; } = 1f;
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Changing the quality level does nothing here, unlike Unity, which applies that level's
        /// settings.
        /// </summary>
        public static void SetQualityLevel(int index) { }
    }

    /// <summary>Gizmos draw in the editor only; the colour is kept.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { OpenGL2 = 0, Direct3D9 = 1, Direct3D11 = 2, Null = 4, OpenGLES2 = 8, OpenGLES3 = 11, Metal = 16, OpenGLCore = 17, Direct3D12 = 18, Vulkan = 21 }
}
