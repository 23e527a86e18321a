/// <summary>
/// Labels for ten keybinding slots, in number-row order from 1 to 0.
/// </summary>
public static class RecipeMemory
{
    public static string[] keybindingText = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" };
}
