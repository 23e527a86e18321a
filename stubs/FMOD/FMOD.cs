// Stand-in for the FMOD core API (FMOD): result codes and 3D attributes; no audio device runs here.
namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE
    }

    public struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }

    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
    }

    public struct Sound
    {
        public RESULT getSubSound(int index, out Sound subsound)
        {
            subsound = default;
            return RESULT.ERR_INVALID_HANDLE;
        }
    }
}
