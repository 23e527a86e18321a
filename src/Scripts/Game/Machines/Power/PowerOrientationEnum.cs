/// <summary>
/// Orientation mode of a power machine: None or AxleBased.
/// </summary>
public enum PowerOrientationEnum
{
    None,
    AxleBased
}
