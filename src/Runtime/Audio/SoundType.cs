/// <summary>
/// Two plain enums naming player actions and surface sound types, numbered from zero.
/// </summary>
public enum PlayerAction
{
    Walk,
    Run,
    PickaxeImpact,
    JumpTakeOff,
    JumpLand,
    Break
}

public enum SoundType
{
    Default,
    Dirt,
    Rock,
    Metal,
    Leafy,
    Water,
    Ore
}
