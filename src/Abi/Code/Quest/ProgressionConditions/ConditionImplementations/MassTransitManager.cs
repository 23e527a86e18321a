/// <summary>
/// Holds a single running float total of distance traveled.
/// </summary>
public class MassTransitManager
{
    public float TotalDistanceTraveled;
}
