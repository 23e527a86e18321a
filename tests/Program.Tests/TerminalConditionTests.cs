/*
 * Checks OnReachingUnlockLevel against production terminals built in a fresh game. It passes when
 * a built terminal of its definition has reached unlockLevel, and its progress is level over
 * unlockLevel.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TerminalConditionTests
{
    [Fact]
    public void UnlockLevelConditionReadsTheBuiltTerminals()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var def = MachineManager.instance.GetMachineList<ProductionTerminalInstance, ProductionTerminalDefinition>(MachineTypeEnum.ProductionTerminal).myDef;
        // Size one and three empty tier entries are enough for BuildGenericHelper to place both
        // terminals with forceBuild.
        def.dimensions = Vector3Int.one;
        def.tierChanges = new List<ProductionTerminalDefinition.UpgradeTier> { null, null, null };
        var first = def.BuildGenericHelper(0, new Vector3Int(40, 0, 40), def.MACHINE_ID, forceBuild: true).Cast<ProductionTerminalInstance>();
        def.BuildGenericHelper(0, new Vector3Int(44, 0, 40), def.MACHINE_ID, forceBuild: true);
        // Only the first terminal is raised to level 2; the second keeps its starting level.
        first.Get().manufacturingResearchLevel = 2;

        var none = new List<ProgressionCondition>();
        Assert.True(new OnReachingUnlockLevel { productionTerminal = def, unlockLevel = 2 }.Evaluate(none));
        var higher = new OnReachingUnlockLevel { productionTerminal = def, unlockLevel = 3 };
        Assert.False(higher.Evaluate(none));
        // Level 2 reached of 3 needed gives 0.667, compared to three decimals.
        Assert.Equal(2f / 3f, higher.Progress(none), 3);

        var otherTerminal = ScriptableObject.CreateInstance<ProductionTerminalDefinition>();
        // A definition with no built terminals fails even at level 0.
        Assert.False(new OnReachingUnlockLevel { productionTerminal = otherTerminal, unlockLevel = 0 }.Evaluate(none));
    }
}
