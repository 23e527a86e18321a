/// <summary>
/// Stages of a plant slot, from empty through seed and growing to harvestable.
/// </summary>
public enum PlantState
{
	Empty,
	Seed,
	Growing,
	Harvestable
}
