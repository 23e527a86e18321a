/// <summary>
/// The states that fertilizer settings can take; _NOT_SET marks the default.
/// </summary>
public enum FertilizerSettingsState
{
    _NOT_SET,
    GAME_LOAD_NO_RULES_ENFORCEMENT,
}
