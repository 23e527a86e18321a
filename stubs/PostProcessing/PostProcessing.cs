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

    public sealed class DepthOfField : PostProcessEffectSettings
    {
        public FloatParameter focusDistance = new FloatParameter();
        public FloatParameter aperture = new FloatParameter();
    }

    public sealed class LensDistortion : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
        public FloatParameter x = new FloatParameter();
        public FloatParameter y = new FloatParameter();
    }

    public sealed class MotionBlur : PostProcessEffectSettings
    {
        public FloatParameter shutterAngle = new FloatParameter();
    }

    public sealed class ChromaticAberration : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
    }

    public sealed class Vignette : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
    }

    public sealed class Bloom : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
    }

    public sealed class AmbientOcclusion : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public readonly System.Collections.Generic.List<PostProcessEffectSettings> settings = new System.Collections.Generic.List<PostProcessEffectSettings>();

        public T GetSetting<T>() where T : PostProcessEffectSettings
        {
            foreach (var s in settings)
                if (s is T t) return t;
            return null;
        }

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = GetSetting<T>();
            return outSetting != null;
        }
    }

    public sealed class PostProcessVolume : MonoBehaviour
    {
        /// <summary>
        /// A plain field here, unlike the Post Processing stack, where reading profile gives the
        /// volume its own copy of the shared profile.
        /// </summary>
        public PostProcessProfile profile;
    }

    public abstract class PostProcessEffectRenderer<T> where T : PostProcessEffectSettings { }

    public sealed class PostProcessLayer : MonoBehaviour { }

    public sealed class FloatParameter
    {
        public float value;

        /// <summary>
        /// Only the value is set here, unlike the Post Processing stack, where Override also turns
        /// on the parameter's override state, which this stub has no field for.
        /// </summary>
        public void Override(float x) => value = x;
    }
    public sealed class ColorParameter { }
    public sealed class TextureParameter { }
}
