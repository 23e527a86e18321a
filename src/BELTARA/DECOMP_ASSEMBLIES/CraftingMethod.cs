// Token: 0x0200035C RID: 860
public enum CraftingMethod
{
	// Token: 0x04001106 RID: 4358
	Assembler,
	// Token: 0x04001107 RID: 4359
	Uncraftable,
	// Token: 0x04001108 RID: 4360
	Smelter,
	// Token: 0x04001109 RID: 4361
	Thresher,
	// Token: 0x0400110A RID: 4362
	BlastSmelter,
	/// <summary>
	/// Autocrafter takes the implicit value 5; serialized fields store the integer, so append only.
	/// </summary>
	Autocrafter
}
