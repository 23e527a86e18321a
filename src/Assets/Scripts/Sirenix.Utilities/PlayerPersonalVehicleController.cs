/// <summary>
/// Holds whether all vehicle UI is active, set by SetAllUIActive.
/// </summary>
public class PlayerPersonalVehicleController
{
    public bool allUIActive;

    public void SetAllUIActive(bool active) { allUIActive = active; }
}
