// Stand-in for UnityEngine.Rendering and UnityEngine.Experimental.Rendering: graphics settings keep what is set; nothing renders.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum BuiltinShaderType { DepthNormals }
    /// <summary>
    /// Unity's enum also has Disabled as 0, which is absent here, so default(BuiltinShaderMode)
    /// names no member.
    /// </summary>
    public enum BuiltinShaderMode { UseBuiltin = 1, UseCustom }
    public enum ShaderPropertyType { Vector }

    public static class GraphicsSettings
    {
        static readonly Dictionary<BuiltinShaderType, BuiltinShaderMode> s_Modes = new Dictionary<BuiltinShaderType, BuiltinShaderMode>();
        static readonly Dictionary<BuiltinShaderType, Shader> s_Shaders = new Dictionary<BuiltinShaderType, Shader>();

        public static void SetShaderMode(BuiltinShaderType type, BuiltinShaderMode mode) => s_Modes[type] = mode;
        public static void SetCustomShader(BuiltinShaderType type, Shader shader) => s_Shaders[type] = shader;
        /// <summary>
        /// A type never set gives UseBuiltin here, while Unity reads the mode from the project's
        /// graphics settings.
        /// </summary>
        public static BuiltinShaderMode GetShaderMode(BuiltinShaderType type) => s_Modes.TryGetValue(type, out var mode) ? mode : BuiltinShaderMode.UseBuiltin;
        public static Shader GetCustomShader(BuiltinShaderType type) => s_Shaders.TryGetValue(type, out var shader) ? shader : null;
    }

    public class VolumeParameter<T>
    {
        /// <summary>
        /// A plain field here. In Unity's SRP Core, value and overrideState are properties, and the
        /// class also has interpolation and override methods.
        /// </summary>
        public T value;
        public bool overrideState;
    }
}

namespace UnityEngine.Experimental.Rendering
{
    public enum GraphicsFormat { R8G8B8A8_SNorm }
    public enum TextureCreationFlags { IgnoreMipmapLimit }
}
