/// <summary>
/// Shared static flag for blocking joystick movement in the quest log.
/// </summary>
public static class QuestLogUI
{
    public static bool joystickMoveBlock;
}
