// Stand-in for the Wwise event ids (AK.EVENTS) that the sound bank generator writes: the ids the UI posts.
namespace AK
{
    public static class EVENTS
    {
        public const uint UI_SELECT = 1u;
    }
}
