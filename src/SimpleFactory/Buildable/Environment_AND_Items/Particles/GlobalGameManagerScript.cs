/// <summary>
/// Static, eagerly created console object exposing one activeState flag.
/// </summary>
public static class GlobalGameManagerScript
{
    public static GameConsole console = new GameConsole();

    public class GameConsole
    {
        public bool activeState;
    }
}
