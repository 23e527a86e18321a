/// <summary>
/// Exposes a container's plant data and the amount produced since the last scatter.
/// </summary>
public interface IPlantContainer
{
    LocalPlantData plantData { get; }

    int amountProducedSinceLastScatter { get; }
}
