// Stand-in for FMOD.ChannelGroup: a group of playing channels, held as a handle; no audio device runs here.
namespace FMOD
{
    public struct ChannelGroup
    {
    }
}
