/// <summary>
/// Two priorities: Conveyor or Transit.
/// </summary>
public enum Priority
{
    Conveyor,
    Transit
}
