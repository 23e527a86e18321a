/// <summary>
/// Builds research data for an unlock id, marking it as a terminal upgrade when its associated
/// machine is a production terminal definition, and gives a money value equal to the count.
/// </summary>
public static class DataConfig
{
    public static ResearchData GetPart(int unlockId)
    {
        Unlock unlock = MachineManager.instance.techTreeState.unlockStates[unlockId].unlockRef;
        ResearchData part = new ResearchData();
        part.unlockId = unlockId;
        part.unlock = unlock != null && unlock.associatedMachine is ProductionTerminalDefinition ? ResearchData.UnlockType.ProductionTerminalUpgrade : ResearchData.UnlockType.Tech;
        return part;
    }

    public static int GetMoneyValue(int resId, int count)
    {
        return count;
    }
}
