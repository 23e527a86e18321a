// Stand-in for FMOD for Unity (FMODUnity): no audio device runs here.
namespace FMODUnity
{
    public static class RuntimeManager { }
}
