/*
 * Two conditions that read external state. One checks the research level of a placed production
 * terminal, found in the machine manager's terminal list by matching its definition. The other
 * checks whether a narrative entry has been played. Evaluate and Progress search the terminal list
 * separately, and both treat an unlock level of -1 or a missing definition as already satisfied.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using NaughtyAttributes;

// ---------------------------------------------------------------------------------------------------------------------
// Content     : Terminal related progression conditions 
// ---------------------------------------------------------------------------------------------------------------------

// A condition that waits until a specified unlock level is reached
[System.Serializable]
public class OnReachingUnlockLevel : ProgressionCondition
{
    public override string name => "On Reaching Unlock Level";

    [SerializeField] public ProductionTerminalDefinition productionTerminal;
    [SerializeField] public int unlockLevel;

    // ---------------------------------------------------------------------------------------------------------------------
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // A level of -1 or no definition means there is no requirement, so the condition passes at
        // once.
        if (unlockLevel == -1 || productionTerminal == null) return true;

        bool hasReachedUnlockLevel = false;

        ProductionTerminalInstance activeInstance = default;
        bool earlyOut;
        FindFirstProductionTerminalInstance(ref activeInstance, out earlyOut);

        // The helper sets earlyOut only when terminals exist but none match. An empty list leaves
        // activeInstance at its default, which the myDef null test handles; either way the result
        // is false.
        if (earlyOut || activeInstance.myDef == null)
        {
            return false;
        }

        // A terminal at its definition's maxUnlockLevel counts as reached whatever unlockLevel is;
        // otherwise it must be at least unlockLevel. With unlockLevel 3 and max 5, terminal level
        // 2 gives false and level 3 gives true.
        hasReachedUnlockLevel = activeInstance.manufacturingResearchLevel == productionTerminal.maxUnlockLevel;
        if (!hasReachedUnlockLevel)
        {
            hasReachedUnlockLevel = unlockLevel <= activeInstance.manufacturingResearchLevel;
        }

        return hasReachedUnlockLevel;

        void FindFirstProductionTerminalInstance(ref ProductionTerminalInstance firstInstance, out bool notFound)
        {
            firstInstance = default;
            notFound = false;

            // Find all gameobjects of the same type as the unlock requirement
            ProductionTerminalInstance[] terminals =
                MachineManager.instance.GetMachineList<ProductionTerminalInstance, ProductionTerminalDefinition>(MachineTypeEnum.ProductionTerminal).elements.ToArray();
            if (terminals.Length == 0)
            {
                return;
            }

            // Only the first terminal with a matching definition is used; later instances of the
            // same definition are ignored.
            int foundTerminalInstanceIndex = -1;
            for (int i = 0; i < terminals.Length; i++)
            {
                if (terminals[i].myDef == productionTerminal)
                {
                    foundTerminalInstanceIndex = i;
                    break;
                }
            }

            if (foundTerminalInstanceIndex == -1)
            {
                notFound = true;
                return;
            }

            firstInstance = terminals[foundTerminalInstanceIndex];
        }
    }

    public override bool showProgressBar => false;

    // ---------------------------------------------------------------------------------------------------------------------
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        if (unlockLevel == -1 || productionTerminal == null) return 1.0f;

        bool hasReachedUnlockLevel = false;

        // Find all gameobjects of the same type as the unlock requirement
        ProductionTerminalInstance[] terminals =
            MachineManager.instance.GetMachineList<ProductionTerminalInstance, ProductionTerminalDefinition>(MachineTypeEnum.ProductionTerminal).elements.ToArray();

        for (int i = 0; i < terminals.Length && !hasReachedUnlockLevel; ++i)
        {
            if (terminals[i].myDef == productionTerminal)
            {
                // The unlock level is maxed out. As such we lower the value by 1 to make it consistent, as otherwise
                // the scrolling level is responsible for +1 to these values
                int terminalUnlockLevel = terminals[i].manufacturingResearchLevel;
                // At the maximum, the level drops by one before the comparison. A terminal at max
                // 5 counts as 4, so unlockLevel 5 yields 4/5 = 0.8 here, while Evaluate at the
                // same level returns true.
                if (terminalUnlockLevel == productionTerminal.maxUnlockLevel)
                {
                    terminalUnlockLevel--;
                }

                hasReachedUnlockLevel = unlockLevel <= terminalUnlockLevel;
                if (hasReachedUnlockLevel)
                {
                    return 1.0f;
                }
                else if (productionTerminal.maxUnlockLevel != -1)
                {
                    // Fraction of the maximum: level 2 of max 5 gives 0.4. When maxUnlockLevel is
                    // -1, no fraction is returned and the loop moves on, ending at 0 if no
                    // terminal qualifies.
                    return (float)terminalUnlockLevel / productionTerminal.maxUnlockLevel;
                }
            }
        }

        return 0.0f;
    }
}

// A condition that waits until a narrative entry has finished playing
[System.Serializable]
public class OnDialoguePlaybackEnded : ProgressionCondition
{
    public override string name => "On End Dialogue";

    [SerializeField] public NarrativeEntryData entry;

    // ---------------------------------------------------------------------------------------------------------------------
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Passes once the quest system reports the entry as played; Progress mirrors this as 0 or
        // 1.
        return PlayerQuestSystem.instance.HasDialoguePlayed(entry);
    }

    public override bool showProgressBar => false;

    // ---------------------------------------------------------------------------------------------------------------------
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return PlayerQuestSystem.instance.HasDialoguePlayed(entry) ? 1.0f : 0.0f;
    }
}
