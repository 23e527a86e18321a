/// <summary>
/// A value type carrying only a plant index.
/// </summary>
public struct LocalPlantData
{
    public int plantIndex;
}
