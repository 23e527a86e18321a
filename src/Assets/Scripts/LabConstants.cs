/// <summary>
/// Holds a mutable splash-viewed flag and the constant name of the resources scene.
/// </summary>
public static class LabConstants
{
    public static bool lab_hasViewedSplashJaltalixStudiosTmk = false;

    public const string resourceScene = "Resources";
}
