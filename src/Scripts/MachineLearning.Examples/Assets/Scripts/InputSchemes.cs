/// <summary>
/// Input schemes: KB or Controller.
/// </summary>
public enum InputSchemes
{
    KB,
    Controller
}
