// Stand-in for FMOD for Unity (FMODUnity): no audio device runs here; instances are made and keep their state.
using System;
using UnityEngine;

namespace FMODUnity
{
    [Serializable]
    public struct EventReference
    {
        public string Path;

        public bool IsNull => string.IsNullOrEmpty(Path);
    }

    public static class RuntimeManager
    {
        public static FMOD.Studio.System StudioSystem { get; } = FMOD.Studio.System.Create();

        public static FMOD.Studio.VCA GetVCA(string path) => new FMOD.Studio.VCA();

        public static FMOD.Studio.EventInstance CreateInstance(EventReference eventReference) => FMOD.Studio.EventInstance.Create();

        public static FMOD.Studio.EventDescription GetEventDescription(EventReference eventReference) => FMOD.Studio.EventDescription.Create(eventReference.Path);

        public static void PlayOneShot(EventReference eventReference, Vector3 position = default)
        {
            var instance = CreateInstance(eventReference);
            instance.set3DAttributes(position.To3DAttributes());
            // The instance is started but never released here, unlike FMOD for Unity, which
            // releases a one-shot instance right after starting it.
            instance.start();
        }

        public static void PlayOneShot(string path, Vector3 position = default) => PlayOneShot(new EventReference { Path = path }, position);
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        public EventReference EventReference;
        public float OverrideMaxDistance;
        FMOD.Studio.EventInstance instance;
        readonly System.Collections.Generic.Dictionary<string, float> parameters = new System.Collections.Generic.Dictionary<string, float>();

        public void Play()
        {
            instance = RuntimeManager.CreateInstance(EventReference);
            instance.set3DAttributes(transform.position.To3DAttributes());
            instance.start();
        }

        public void SetParameter(string name, float value)
        {
            // Values are only kept in this dictionary, unlike FMOD for Unity, which sets the
            // parameter on the emitter's event instance.
            parameters[name] = value;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ParamRefAttribute : Attribute
    {
    }

    public static class RuntimeUtils
    {
        public static FMOD.ATTRIBUTES_3D To3DAttributes(this Vector3 position) =>
            new FMOD.ATTRIBUTES_3D { position = new FMOD.VECTOR { x = position.x, y = position.y, z = position.z } };
    }
}
