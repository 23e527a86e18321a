// Stand-in for FMOD.DSP: a digital signal processing unit, held as a handle; no audio device runs here.
namespace FMOD
{
    public struct DSP
    {
    }
}
