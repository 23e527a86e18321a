// Stand-in for UnityEngine's rendering types. No renderer runs here: each keeps what is set on it.
using System.Collections.Generic;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    /// <summary>
    /// Rendering types that draw and allocate nothing. Materials and property blocks keep their
    /// values in dictionaries keyed by Shader ids, and textures keep only their size.
    /// </summary>
    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        static readonly Dictionary<int, object> s_Globals = new Dictionary<int, object>();

        public static int PropertyToID(string name)
        {
            // Ids count up from 1 in the order names are first requested and never change
            // afterwards.
            if (!s_Ids.TryGetValue(name, out var id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }

        public static void SetGlobalVector(string name, Vector4 value) => s_Globals[PropertyToID(name)] = value;
        public static void SetGlobalTexture(string name, Texture value) => s_Globals[PropertyToID(name)] = value;
    }

    class PropertyStore
    {
        readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();
        public void Set(int id, object value) => m_Values[id] = value;
        public T Get<T>(int id) => m_Values.TryGetValue(id, out var v) && v is T t ? t : default;
    }

    public class Material : Object
    {
        PropertyStore m_Props = new PropertyStore();
        readonly Dictionary<string, Vector2> m_TextureOffsets = new Dictionary<string, Vector2>();

        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetFloat(int id, float value) => m_Props.Set(id, value);
        public void SetInt(int id, int value) => m_Props.Set(id, value);
        public void SetColor(string name, Color value) => m_Props.Set(Shader.PropertyToID(name), value);
        public Color GetColor(string name) => m_Props.Get<Color>(Shader.PropertyToID(name));
        public void SetTexture(string name, Texture value) => m_Props.Set(Shader.PropertyToID(name), value);
        public void SetTextureOffset(string name, Vector2 value) => m_TextureOffsets[name] = value;
    }

    public sealed class MaterialPropertyBlock
    {
        readonly PropertyStore m_Props = new PropertyStore();
        public void SetFloat(int id, float value) => m_Props.Set(id, value);
        public void SetFloat(string name, float value) => m_Props.Set(Shader.PropertyToID(name), value);
        public void SetColor(string name, Color value) => m_Props.Set(Shader.PropertyToID(name), value);
        public void SetVector(int id, Vector4 value) => m_Props.Set(id, value);
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGBAHalf = 17, RGBAFloat = 20, RFloat = 18, RHalf = 15 }

    public sealed class Texture2D : Texture
    {
        Color[] m_Pixels;

        public static Texture2D whiteTexture { get; } = new Texture2D(4, 4);

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        /// <summary>
        /// The format and mipChain arguments are ignored; only the size and a pixel array of width
        /// times height are kept.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color[width * height];
        }

        public Texture2D(int width, int height, GraphicsFormat format, int mipCount, TextureCreationFlags flags) : this(width, height) { }
    }

    public sealed class Texture2DArray : Texture
    {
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

        public GraphicsFormat graphicsFormat { get; }
        public RenderTextureFormat format { get; set; }

        public static RenderTexture active { get; set; }

        /// <summary>
        /// Always returns a new texture, unlike Unity, which reuses released ones from a pool;
        /// ReleaseTemporary does nothing here.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height, depthBuffer) { format = format };
        public static void ReleaseTemporary(RenderTexture temp) { }
        public bool Create() => true;
        public void Release() { }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }

    public static class Graphics
    {
        public static void CopyTexture(Texture src, Texture dst) { }
        public static void Blit(Texture source, RenderTexture dest) { }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static Resolution[] resolutions => new[] { new Resolution { width = 1920, height = 1080 } };
        public static DisplayInfo mainWindowDisplayInfo => new DisplayInfo { width = 1920, height = 1080 };
        public static Vector2Int mainWindowPosition { get; private set; }

        /// <summary>
        /// The change takes effect at once, whereas Unity applies a resolution change after the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
        }

        public static void MoveMainWindowTo(in DisplayInfo display, Vector2Int position) => mainWindowPosition = position;
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public struct DisplayInfo
    {
        public int width;
        public int height;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Light sun { get; set; }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; set; }
        public Rect textureRect => rect;
        public bool packed { get; set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect };
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
    }

    public sealed class ShaderVariantCollection : Object
    {
    }
}
