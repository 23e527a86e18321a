/// <summary>
/// Input action names whose text ActionMenu matches against incoming button names.
/// </summary>
public enum InputActions
{
    MenuCancel
}
