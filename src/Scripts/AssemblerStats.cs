/// <summary>
/// Per-resource assembler figures: input, craft and output amounts, and an ingot count.
/// </summary>
public class AssemblerStats
{
    public ResourceInfo resourceInfo;
    public int input;
    public int inputCraftAmount;
    public int outputAmount;
    public int ingotAmount;
}
