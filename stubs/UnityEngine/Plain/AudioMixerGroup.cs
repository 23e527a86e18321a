// Stand-in for UnityEngine.Audio.AudioMixerGroup: a named group of the audio mixer an audio source plays into.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
