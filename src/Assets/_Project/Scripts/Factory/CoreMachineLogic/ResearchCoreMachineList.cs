/// <summary>
/// Keeps the list of research core instances together with a count per core type. Add increments
/// the count for the new instance's coreType. Destroy decrements it and withdraws that instance's
/// provided cores from the tech tree before the base removal. UpdateAll recounts every valid
/// instance from scratch when needRebuild is set, and CopyTo clones the count array so two lists do
/// not share it.
/// </summary>
public class ResearchCoreMachineList : MachineInstanceList<ResearchCoreInstance, ResearchCoreDefinition>
{
    public bool needRebuild;
    public int[] typeCounts;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void Init(ResearchCoreDefinition machineDef)
    {
        base.Init(machineDef);
        // Six entries, Red through Ultraviolet inclusive (5 - 0 + 1). coreType values are used
        // directly as indexes.
        typeCounts = new int[ResearchCoreDefinition.CoreType.Ultraviolet - ResearchCoreDefinition.CoreType.Red + 1];
        needRebuild = false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void CopyTo(MachineInstanceList<ResearchCoreInstance, ResearchCoreDefinition> newList, bool keepVisualsData)
    {
        ResearchCoreMachineList newCast = newList as ResearchCoreMachineList;
        base.CopyTo(newCast, keepVisualsData);
        newCast.needRebuild = needRebuild;
        newCast.typeCounts = (int[])typeCounts.Clone();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override MachineInstanceRef<ResearchCoreInstance> Add(ref ResearchCoreInstance newObj, uint newID)
    {
        var result = base.Add(ref newObj, newID);
        typeCounts[(int)newObj.coreType]++;
        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void Destroy(int index, uint instance)
    {
        // Reads the instance before base.Destroy runs, while its data is still in place.
        typeCounts[(int)myInstances[index].coreType]--;
        TechTreeState.instance.MarkResearchCoresAvailable(myInstances[index].coreType, -myInstances[index].maxNumProvided);
        base.Destroy(index, instance);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void UpdateAll(bool shouldElapseTime, bool isRefresh)
    {
        base.UpdateAll(shouldElapseTime, isRefresh);
        if (needRebuild)
        {
            // The recount runs after the base update. It zeroes the array and counts only indexes
            // that IsValidIndex accepts, so freed slots below curCount are skipped.
            for (int i = 0; i < typeCounts.Length; i++) typeCounts[i] = 0;
            for (int i = 0; i < curCount; i++) if (IsValidIndex(i)) typeCounts[(int)myInstances[i].coreType]++;
            needRebuild = false;
        }
    }
}
