/// <summary>
/// The float settings that can be keyed, holding only ConsecutivePlacementCostMultiplier.
/// </summary>
public enum FloatSettingsEnum
{
    ConsecutivePlacementCostMultiplier
}
