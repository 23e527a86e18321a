/// <summary>
/// Static holder for a single global noSound flag, off by default.
/// </summary>
public static class GPUI_Optimizer
{
    public static bool noSound;
}
