// Stand-in for the FMOD Studio API (FMOD.Studio): event instances and the studio system keep what is set on them; nothing sounds.
using System;
using System.Collections.Generic;

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE
    {
        STOPPED,
        STARTING,
        PLAYING
    }

    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    public struct PARAMETER_ID
    {
        internal uint data1;
        internal uint data2;
    }

    public struct PARAMETER_DESCRIPTION
    {
        public string name;
        public PARAMETER_ID id;
    }

    public enum EVENT_PROPERTY
    {
        SCHEDULE_DELAY
    }

    public enum EVENT_CALLBACK_TYPE
    {
        SOUND_PLAYED
    }

    public delegate RESULT EVENT_CALLBACK(EVENT_CALLBACK_TYPE type, IntPtr _event, IntPtr parameters);

    public struct EventInstance
    {
        sealed class State
        {
            public PLAYBACK_STATE playbackState = PLAYBACK_STATE.STOPPED;
            public float volume = 1f;
            public float pitch = 1f;
            public int timelinePosition;
            public ATTRIBUTES_3D attributes;
            public readonly Dictionary<EVENT_PROPERTY, float> properties = new Dictionary<EVENT_PROPERTY, float>();
            public readonly Dictionary<PARAMETER_ID, float> parameters = new Dictionary<PARAMETER_ID, float>();
            public EventDescription description;
            public EVENT_CALLBACK callback;
            public EVENT_CALLBACK_TYPE callbackMask;
            public bool paused;
            public readonly Dictionary<int, float> reverbLevels = new Dictionary<int, float>();
            public readonly Dictionary<string, float> parametersByName = new Dictionary<string, float>();
        }

        State m_State;

        /// <summary>
        /// The pointer is ignored, so an instance built this way is never valid, whereas FMOD wraps
        /// the given native handle.
        /// </summary>
        public EventInstance(IntPtr ptr)
        {
            m_State = null;
        }

        internal static EventInstance Create(EventDescription description = default) => new EventInstance { m_State = new State { description = description } };

        public RESULT getDescription(out EventDescription description)
        {
            description = m_State?.description ?? default;
            return m_State == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        /// <summary>
        /// The callback is stored but never called here, since nothing plays; FMOD calls it when an
        /// event in the mask occurs.
        /// </summary>
        public RESULT setCallback(EVENT_CALLBACK callback, EVENT_CALLBACK_TYPE callbackmask)
        {
            if (m_State == null) return RESULT.ERR_INVALID_HANDLE;
            m_State.callback = callback;
            m_State.callbackMask = callbackmask;
            return RESULT.OK;
        }

        public bool isValid() => m_State != null;

        public void clearHandle() => m_State = null;

        /// <summary>
        /// Unlike FMOD, release frees nothing here: the instance stays valid and keeps its state.
        /// </summary>
        public RESULT release() => m_State == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;

        /// <summary>
        /// Playback is PLAYING at once here; FMOD reports STARTING until its next system update.
        /// </summary>
        public RESULT start()
        {
            if (m_State == null) return RESULT.ERR_INVALID_HANDLE;
            m_State.playbackState = PLAYBACK_STATE.PLAYING;
            return RESULT.OK;
        }

        /// <summary>
        /// The mode is ignored and playback is STOPPED at once, where FMOD lets an ALLOWFADEOUT
        /// stop fade out first.
        /// </summary>
        public RESULT stop(STOP_MODE mode)
        {
            if (m_State == null) return RESULT.ERR_INVALID_HANDLE;
            m_State.playbackState = PLAYBACK_STATE.STOPPED;
            return RESULT.OK;
        }

        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = m_State?.playbackState ?? PLAYBACK_STATE.STOPPED;
            return m_State == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT getVolume(out float volume)
        {
            volume = m_State?.volume ?? 0f;
            return m_State == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            if (m_State == null) return RESULT.ERR_INVALID_HANDLE;
            m_State.volume = volume;
            return RESULT.OK;
        }

        public RESULT getPitch(out float pitch)
        {
            pitch = m_State?.pitch ?? 0f;
            return m_State == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT setPitch(float pitch)
        {
            if (m_State == null) return RESULT.ERR_INVALID_HANDLE;
            m_State.pitch = pitch;
            return RESULT.OK;
        }

        public RESULT setTimelinePosition(int position)
        {
            if (m_State == null) return RESULT.ERR_INVALID_HANDLE;
            m_State.timelinePosition = position;
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (m_State == null) return RESULT.ERR_INVALID_HANDLE;
            m_State.attributes = attributes;
            return RESULT.OK;
        }

        public RESULT setProperty(EVENT_PROPERTY index, float value)
        {
            if (m_State == null) return RESULT.ERR_INVALID_HANDLE;
            m_State.properties[index] = value;
            return RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            if (m_State == null) return RESULT.ERR_INVALID_HANDLE;
            m_State.paused = paused;
            return RESULT.OK;
        }

        public RESULT setReverbLevel(int index, float level)
        {
            if (m_State == null) return RESULT.ERR_INVALID_HANDLE;
            m_State.reverbLevels[index] = level;
            return RESULT.OK;
        }

        public RESULT setParameterByName(string name, float value)
        {
            if (m_State == null) return RESULT.ERR_INVALID_HANDLE;
            m_State.parametersByName[name] = value;
            return RESULT.OK;
        }

        public RESULT setParameterByID(PARAMETER_ID id, float value)
        {
            if (m_State == null) return RESULT.ERR_INVALID_HANDLE;
            m_State.parameters[id] = value;
            return RESULT.OK;
        }
    }

    public struct EventDescription
    {
        string m_Path;

        internal static EventDescription Create(string path) => new EventDescription { m_Path = path ?? "" };

        public bool isValid() => m_Path != null;

        /// <summary>
        /// The length is always 0 here, not the event's timeline length as in FMOD.
        /// </summary>
        public RESULT getLength(out int length)
        {
            length = 0;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT getMaximumDistance(out float distance)
        {
            distance = 0f;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        /// <summary>
        /// Unlike FMOD, any name succeeds here, even one the event does not have; the id is made
        /// from string hashes of the path and the name.
        /// </summary>
        public RESULT getParameterDescriptionByName(string name, out PARAMETER_DESCRIPTION parameter)
        {
            parameter = isValid()
                ? new PARAMETER_DESCRIPTION { name = name, id = new PARAMETER_ID { data1 = (uint)m_Path.GetHashCode(), data2 = (uint)name.GetHashCode() } }
                : default;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT createInstance(out EventInstance instance)
        {
            instance = isValid() ? EventInstance.Create(this) : default;
            return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }

    public struct VCA
    {
        float m_Volume;

        /// <summary>
        /// This always returns OK, even on a default handle, which FMOD rejects as invalid.
        /// </summary>
        public RESULT setVolume(float volume)
        {
            m_Volume = volume;
            return RESULT.OK;
        }
    }

    public struct System
    {
        Dictionary<string, float> m_Parameters;

        internal static System Create() => new System { m_Parameters = new Dictionary<string, float>() };

        public RESULT setParameterByName(string name, float value)
        {
            if (m_Parameters == null) return RESULT.ERR_INVALID_HANDLE;
            m_Parameters[name] = value;
            return RESULT.OK;
        }

        public RESULT getParameterDescriptionByName(string name, out PARAMETER_DESCRIPTION parameter)
        {
            parameter = m_Parameters != null
                ? new PARAMETER_DESCRIPTION { name = name, id = new PARAMETER_ID { data2 = (uint)name.GetHashCode() } }
                : default;
            return m_Parameters == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
    }
}
