/// <summary>
/// Names the mouse events an interaction can respond to: left click, pointer enter and pointer
/// exit.
/// </summary>
public enum MouseInteractionType
{
    OnLEFTCLICK,
    OnPointerEnter,
    OnPointerExit
}
