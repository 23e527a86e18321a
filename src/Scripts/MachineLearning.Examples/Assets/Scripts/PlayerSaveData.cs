/// <summary>
/// Reports the control scheme from InControlManager, falling back to KB when no manager exists.
/// </summary>
public static class PlayerSaveData
{
    public static InputSchemes GetControlScheme()
    {
        return InControlManager.instance != null && InControlManager.instance.usingController ? InputSchemes.Controller : InputSchemes.KB;
    }

    public static bool GetControllerTypeIsPS()
    {
        return false;
    }
}
