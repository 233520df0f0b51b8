// Stand-in for Unity's rendering types (meshes, renderers, materials, textures, lights, settings): kept state and blank pictures, nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum FilterMode { Bilinear = 1 }
    public enum TextureWrapMode { Repeat }
    public enum TextureFormat { RGB24 = 3, RGBA32 }
    public enum RenderTextureFormat { }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        internal MeshFilter owner;
        public Bounds bounds;

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
        public Vector3[] vertices { get { return Copy(verts); } set { verts = Copy(value); RecalculateBounds(); } }
        public Vector2[] uv { get { return Copy(uvs); } set { uvs = Copy(value); } }
        // Colours and triangles are only ever set, never read back.
        public Color[] colors { set { } }
        public Color32[] colors32 { set { } }
        /// <summary>
        /// Only the bounds are recomputed, from the current vertices, and the array itself is
        /// dropped, whereas Unity keeps the triangles.
        /// </summary>
        public int[] triangles { set { RecalculateBounds(); } }

        public void Clear() { verts = new Vector3[0]; uvs = new Vector2[0]; }
        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(verts[0], Vector3.zero);
            foreach (Vector3 v in verts) b.Encapsulate(v);
            bounds = b;
        }
        /// <summary>
        /// Does nothing in this stub, whereas Unity computes vertex normals from the mesh.
        /// </summary>
        public void RecalculateNormals() { }
        public void Optimize() { }
        public void MarkDynamic() { }

        internal Mesh Instance() { return new Mesh { name = name + " Instance", verts = verts, uvs = uvs, bounds = bounds }; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
        // Like Unity, `mesh` hands this filter its own copy of a shared mesh (a new one when there is none).
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null) sharedMesh = new Mesh();
                else if (!ReferenceEquals(sharedMesh.owner, this)) sharedMesh = sharedMesh.Instance();
                sharedMesh.owner = this;
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public Material material { set { sharedMaterial = value; } }

        public Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                Transform t = transform;
                if (f == null || f.sharedMesh == null) return new Bounds(t.position, Vector3.zero);
                Bounds m = f.sharedMesh.bounds, w = new Bounds(t.TransformPoint(m.min), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    w.Encapsulate(t.TransformPoint(new Vector3((i & 1) == 0 ? m.min.x : m.max.x, (i & 2) == 0 ? m.min.y : m.max.y, (i & 4) == 0 ? m.min.z : m.max.z)));
                return w;
            }
        }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        /// <summary>
        /// Both methods ignore their arguments, so no line points are stored, unlike Unity.
        /// </summary>
        public void SetVertexCount(int count) { }
        public void SetPosition(int index, Vector3 position) { }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time = 5, startWidth = 1, endWidth = 1;
    }

    public sealed class Shader : Object { }

    public class Material : Object
    {
        // Only textures are read back.
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        /// <summary>
        /// The shader is ignored, and SetColor, SetFloat and SetVector discard their values, where
        /// Unity keeps them on the material.
        /// </summary>
        public Material(Shader shader) { }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetColor(string name, Color value) { }
        public void SetFloat(string name, float value) { }
        public void SetVector(string name, Vector4 value) { }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; textures.TryGetValue(name, out t); return t; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// Format, mipmap and linear are ignored; only the size is kept.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear = false)
        {
            this.width = width; this.height = height;
        }

        /// <summary>
        /// SetPixel, Apply and ReadPixels do nothing, so EncodeToPNG returns a transparent image of
        /// the texture's size rather than Unity's encoded pixels.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public byte[] EncodeToPNG() { return Png.Blank(width, height); }
    }

    public class RenderTexture : Texture
    {
        public RenderTextureFormat format;
        /// <summary>
        /// Each call makes a new texture and ReleaseTemporary does nothing, whereas Unity reuses
        /// pooled textures.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            return new RenderTexture { width = width, height = height, format = format };
        }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    // A real PNG file of the given size, every pixel transparent black.
    internal static class Png
    {
        static uint[] table;

        internal static byte[] Blank(int width, int height)
        {
            width = Math.Max(width, 1); height = Math.Max(height, 1);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * 4];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            var ihdr = new byte[13];
            Put(ihdr, 0, (uint)width); Put(ihdr, 4, (uint)height);
            ihdr[8] = 8; ihdr[9] = 6;
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Put(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[12 + data.Length];
            Put(b, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            Array.Copy(data, 0, b, 8, data.Length);
            Put(b, 8 + data.Length, Crc(b, 4, 4 + data.Length));
            s.Write(b, 0, b.Length);
        }

        static uint Crc(byte[] b, int start, int count)
        {
            if (table == null)
            {
                table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = start; i < start + count; i++) crc = table[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
    }

    public sealed class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public static class Graphics
    {
        /// <summary>
        /// Both overloads are empty, so dest is never written, unlike Unity, which renders source
        /// into it.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }

    public static class GL
    {
        public static bool invertCulling;
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class RenderSettings
    {
        public static Color ambientLight, fogColor;
        public static float fogDensity;
    }

    public static class QualitySettings
    {
        public static int antiAliasing, vSyncCount = 1;
    }
}
