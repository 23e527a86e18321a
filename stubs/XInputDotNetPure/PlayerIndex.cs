// Stand-in for XInputDotNetPure.PlayerIndex: which of the four XInput pads.
namespace XInputDotNetPure
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }
}
