// Stand-in for UnityEngine's rendering types. No renderer runs here: each keeps what is set on it.
using System.Collections.Generic;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly Dictionary<int, object> s_Globals = new Dictionary<int, object>();

        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out var id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }

        public static Shader Find(string name) => new Shader { name = name };
        public static void SetGlobalFloat(int id, float value) => s_Globals[id] = value;
        public static void SetGlobalFloat(string name, float value) => s_Globals[PropertyToID(name)] = value;
        public static void SetGlobalVector(int id, Vector4 value) => s_Globals[id] = value;
        public static void SetGlobalVector(string name, Vector4 value) => s_Globals[PropertyToID(name)] = value;
        public static void SetGlobalColor(int id, Color value) => s_Globals[id] = value;
        public static void SetGlobalColor(string name, Color value) => s_Globals[PropertyToID(name)] = value;
        public static void SetGlobalTexture(int id, Texture value) => s_Globals[id] = value;
        public static void SetGlobalTexture(string name, Texture value) => s_Globals[PropertyToID(name)] = value;
        public static void SetGlobalInt(int id, int value) => s_Globals[id] = value;
        public static void SetGlobalInt(string name, int value) => s_Globals[PropertyToID(name)] = value;
        public static void SetGlobalMatrix(int id, Matrix4x4 value) => s_Globals[id] = value;
        public static void EnableKeyword(string keyword) { }
        public static void DisableKeyword(string keyword) { }
    }

    class PropertyStore
    {
        readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();
        public void Set(int id, object value) => m_Values[id] = value;
        public T Get<T>(int id) => m_Values.TryGetValue(id, out var v) && v is T t ? t : default;
        public bool Has(int id) => m_Values.ContainsKey(id);
        public void Clear() => m_Values.Clear();
        public PropertyStore Copy()
        {
            var c = new PropertyStore();
            foreach (var p in m_Values) c.m_Values[p.Key] = p.Value;
            return c;
        }
    }

    public class Material : Object
    {
        PropertyStore m_Props = new PropertyStore();
        readonly HashSet<string> m_Keywords = new HashSet<string>();
        readonly Dictionary<string, Vector2> m_TextureOffsets = new Dictionary<string, Vector2>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            m_Props = source.m_Props.Copy();
            name = source.name;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public void SetFloat(string name, float value) => m_Props.Set(Shader.PropertyToID(name), value);
        public void SetFloat(int id, float value) => m_Props.Set(id, value);
        public float GetFloat(string name) => m_Props.Get<float>(Shader.PropertyToID(name));
        public float GetFloat(int id) => m_Props.Get<float>(id);
        public void SetInt(string name, int value) => m_Props.Set(Shader.PropertyToID(name), (float)value);
        public void SetInt(int id, int value) => m_Props.Set(id, (float)value);
        public int GetInt(int id) => (int)m_Props.Get<float>(id);
        public void SetColor(string name, Color value) => m_Props.Set(Shader.PropertyToID(name), value);
        public void SetColor(int id, Color value) => m_Props.Set(id, value);
        public Color GetColor(string name) => m_Props.Get<Color>(Shader.PropertyToID(name));
        public Color GetColor(int id) => m_Props.Get<Color>(id);
        public void SetVector(string name, Vector4 value) => m_Props.Set(Shader.PropertyToID(name), value);
        public void SetVector(int id, Vector4 value) => m_Props.Set(id, value);
        public Vector4 GetVector(string name) => m_Props.Get<Vector4>(Shader.PropertyToID(name));
        public Vector4 GetVector(int id) => m_Props.Get<Vector4>(id);
        public void SetTexture(string name, Texture value) => m_Props.Set(Shader.PropertyToID(name), value);
        public void SetTexture(int id, Texture value) => m_Props.Set(id, value);
        public Texture GetTexture(string name) => m_Props.Get<Texture>(Shader.PropertyToID(name));
        public Texture GetTexture(int id) => m_Props.Get<Texture>(id);
        public void SetTextureOffset(string name, Vector2 value) => m_TextureOffsets[name] = value;
        public void SetMatrix(int id, Matrix4x4 value) => m_Props.Set(id, value);
        public bool HasProperty(string name) => m_Props.Has(Shader.PropertyToID(name));
        public bool HasProperty(int id) => m_Props.Has(id);
        public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);
        public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => m_Keywords.Contains(keyword);
    }

    public sealed class MaterialPropertyBlock
    {
        readonly PropertyStore m_Props = new PropertyStore();
        public void Clear() => m_Props.Clear();
        public void SetFloat(int id, float value) => m_Props.Set(id, value);
        public void SetFloat(string name, float value) => m_Props.Set(Shader.PropertyToID(name), value);
        public float GetFloat(int id) => m_Props.Get<float>(id);
        public void SetColor(int id, Color value) => m_Props.Set(id, value);
        public void SetColor(string name, Color value) => m_Props.Set(Shader.PropertyToID(name), value);
        public Color GetColor(int id) => m_Props.Get<Color>(id);
        public void SetVector(int id, Vector4 value) => m_Props.Set(id, value);
        public void SetVector(string name, Vector4 value) => m_Props.Set(Shader.PropertyToID(name), value);
        public Vector4 GetVector(int id) => m_Props.Get<Vector4>(id);
        public void SetTexture(int id, Texture value) => m_Props.Set(id, value);
        public void SetTexture(string name, Texture value) => m_Props.Set(Shader.PropertyToID(name), value);
        public void SetInt(int id, int value) => m_Props.Set(id, (float)value);
        public void SetMatrix(int id, Matrix4x4 value) => m_Props.Set(id, value);
        public void SetFloatArray(int id, float[] values) => m_Props.Set(id, values);
        public void SetVectorArray(int id, Vector4[] values) => m_Props.Set(id, values);
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGBAHalf = 17, RGBAFloat = 20, RFloat = 18, RHalf = 15 }

    public sealed class Texture2D : Texture
    {
        Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[width * height];
        }

        public Texture2D(int width, int height, GraphicsFormat format, int mipCount, TextureCreationFlags flags) : this(width, height) { }

        public static Texture2D whiteTexture => new Texture2D(1, 1) { m_Pixels = new[] { Color.white } };
        public static Texture2D blackTexture => new Texture2D(1, 1) { m_Pixels = new[] { Color.black } };

        public void SetPixel(int x, int y, Color color) => m_Pixels[y * width + x] = color;
        public Color GetPixel(int x, int y) => m_Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixels(Color[] colors) => m_Pixels = (Color[])colors.Clone();
        public Color[] GetPixels() => (Color[])m_Pixels.Clone();
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
    }

    public sealed class Texture2DArray : Texture
    {
        public Texture2DArray(int width, int height, int depth, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; }
        public void Apply() { }
    }

    public enum RenderTextureFormat { ARGBHalf }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public RenderTexture(int width, int height, int depth, GraphicsFormat format) : this(width, height, depth)
        {
            graphicsFormat = format;
        }

        public static RenderTexture active { get; set; }
        public GraphicsFormat graphicsFormat { get; }
        public RenderTextureFormat format { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height, depthBuffer) { format = format };
        public static void ReleaseTemporary(RenderTexture temp) { }
        public bool Create() => true;
        public void Release() { }
        public bool IsCreated() => true;
    }

    public static class Graphics
    {
        public static void CopyTexture(Texture src, Texture dst) { }
        public static void Blit(Texture source, RenderTexture dest) { }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Light sun { get; set; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; }
        public Rect textureRect => rect;
        public bool packed { get; set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public int vertexCount => vertices.Length;

        public void Clear()
        {
            vertices = new Vector3[0];
            normals = new Vector3[0];
            uv = new Vector2[0];
            colors = new Color[0];
            triangles = new int[0];
        }

        public void SetVertices(List<Vector3> v) => vertices = v.ToArray();
        public void SetTriangles(List<int> t, int submesh) => triangles = t.ToArray();
        public void SetUVs(int channel, List<Vector2> u) { if (channel == 0) uv = u.ToArray(); }
        public void SetColors(List<Color> c) => colors = c.ToArray();
        public void SetNormals(List<Vector3> n) => normals = n.ToArray();

        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }

        public void RecalculateNormals() { }
    }

    public sealed class ShaderVariantCollection : Object
    {
    }
}
