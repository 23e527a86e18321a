/// <summary>
/// Process-wide static counters: float totals for look, walk and sprint, plus an integer jump
/// count.
/// </summary>
public class PlayerMovement
{
    public static float lookTotal;
    public static float walkTotal;
    public static float sprintTotal;
    public static int totalJumps;
}
