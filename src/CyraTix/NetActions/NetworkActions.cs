/// <summary>
/// Action name constants, such as the temporary conveyor result name.
/// </summary>
public static class NetworkActions
{
    public const string TEMP_CONVEYOR_RESULT = "TempConveyorResult";
}
