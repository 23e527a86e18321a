/// <summary>
/// Array of integer options, sized so that index NetStatics.PLAYERCOUNT_OPTION is valid.
/// </summary>
public class WorldOptions
{
    public int[] options = new int[NetStatics.PLAYERCOUNT_OPTION + 1];
}
