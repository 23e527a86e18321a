// Plain stand-in for the game's controller layer: this machine is a PC with no controller connected.
public class JoystickManager
{
    public static JoystickManager instance = new JoystickManager();

    public bool controlsUseController;
    public int oldJoystickController = -1;
}
