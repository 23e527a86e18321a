// Stand-in for the Post Processing stack v2 (UnityEngine.Rendering.PostProcessing): effect settings are plain data; nothing is drawn.
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    public enum PostProcessEvent { AfterStack }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PostProcessAttribute : Attribute
    {
        public PostProcessAttribute(Type renderer, PostProcessEvent eventType, string menuItem, bool allowInSceneView) { }
    }

    public class PostProcessEffectSettings : ScriptableObject { }

    public abstract class PostProcessEffectRenderer<T> where T : PostProcessEffectSettings { }

    public sealed class PostProcessLayer : MonoBehaviour { }

    public sealed class FloatParameter { }
    public sealed class ColorParameter { }
    public sealed class TextureParameter { }
}
