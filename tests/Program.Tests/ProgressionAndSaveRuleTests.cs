/*
 * Unit tests of tech-tree, quest, machine-condition and save-file rules, each run on a reset
 * engine with an empty resource table and without starting a game. Techs and quests are built as
 * ScriptableObject instances by small helpers, and state is driven by direct calls plus single
 * engine frames where a component needs an update. Together the tests pin down research
 * prerequisites, deactivation and reactivation, quest completion and hand-off, delayed core
 * rewards, machine conditions that stay true once met, and save files that either round-trip or
 * load as null.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static TestWorld;

public class ProgressionAndSaveRuleTests
{
    /// <summary>
    /// Makes a tech with an id, a required research tier, the number of scans needed and a
    /// dependency list. The separate dependency1 and dependency2 fields stay unset unless a test
    /// assigns them, as the first test does.
    /// </summary>
    static Unlock Tech(int id, TechTreeState.ResearchTier tier, int scans, params Unlock[] dependencies)
    {
        var unlock = ScriptableObject.CreateInstance<Unlock>();
        unlock.uniqueId = id;
        unlock.requiredTier = tier;
        unlock.numScansNeeded = scans;
        unlock.dependencies = new List<Unlock>(dependencies);
        return unlock;
    }

    /// <summary>
    /// Makes a quest with an empty start-condition list and the given end conditions. Init is
    /// called only after both lists are filled.
    /// </summary>
    static QuestData Quest(int id, params ProgressionCondition[] endConditions)
    {
        var quest = ScriptableObject.CreateInstance<QuestData>();
        quest.uniqueId = id;
        quest._startConditions = new List<ProgressionCondition>();
        quest._endConditions = new List<ProgressionCondition>(endConditions);
        quest.Init();
        return quest;
    }

    /// <summary>
    /// Adds the quest system component and runs one frame so the component is initialised before
    /// the test calls it.
    /// </summary>
    static PlayerQuestSystem NewQuestSystem()
    {
        var quests = new GameObject("Quests").AddComponent<PlayerQuestSystem>();
        EngineLoop.RunFrame();
        return quests;
    }

    [Fact]
    public void ResearchNeedsItsTierEveryDependencyAndAllItsScans()
    {
        EngineLoop.Reset();
        Defines(new ResourceInfo[0]);
        var basics = Tech(0, TechTreeState.ResearchTier.Tier0, 0);
        var power = Tech(1, TechTreeState.ResearchTier.Tier0, 0);
        var wiring = Tech(2, TechTreeState.ResearchTier.Tier0, 0);
        var plating = Tech(3, TechTreeState.ResearchTier.Tier1, 1, wiring);
        plating.dependency1 = basics;
        plating.dependency2 = power;
        var late = Tech(4, TechTreeState.ResearchTier.Tier2, 1);
        var tech = NewTechTree(new List<UpgradeInfo>(), basics, power, wiring, plating, late);

        // late needs one scan: ProcessScan returns false even though that scan completes all
        // fragments. The tech stays inactive until Tier2 is marked available and it is researched.
        Assert.False(tech.ProcessScan(late.uniqueId));
        Assert.True(tech.HasScannedAllFragments(late));
        Assert.False(tech.IsUnlockActive(late.uniqueId));
        tech.MarkResearchTiersAvailable(TechTreeState.ResearchTier.Tier2);
        Assert.True(tech.TryResearchTech(late.uniqueId));

        Assert.False(tech.TryResearchTech(basics.uniqueId));
        tech.MarkResearchTiersAvailable(TechTreeState.ResearchTier.Tier1);
        // plating's one scan is recorded, but it still needs wiring from its list plus basics and
        // power through dependency1 and dependency2, all of them active.
        Assert.False(tech.ProcessScan(plating.uniqueId));
        tech.UnlockTech(power.uniqueId, false);
        tech.UnlockTech(wiring.uniqueId, false);
        Assert.False(tech.TryResearchTech(plating.uniqueId));
        tech.UnlockTech(basics.uniqueId, false);
        // Each of the three dependencies is in turn missing or deactivated, and research fails
        // every time. It succeeds only once all three are active again.
        tech.DeactivateTech(power.uniqueId);
        Assert.False(tech.TryResearchTech(plating.uniqueId));
        tech.UnlockTech(power.uniqueId, false);
        tech.DeactivateTech(wiring.uniqueId);
        Assert.True(tech.HasInactiveDependencies(plating));
        Assert.False(tech.TryResearchTech(plating.uniqueId));
        tech.UnlockTech(wiring.uniqueId, false);
        Assert.True(tech.TryResearchTech(plating.uniqueId));
        Assert.True(tech.IsUnlockActive(plating.uniqueId));
    }

    [Fact]
    public void DeactivatingATechTurnsItOffOnceAndReactivatingKeepsItsScansAndUpgradeApplied()
    {
        EngineLoop.Reset();
        Defines(new ResourceInfo[0]);
        // Two scans are needed: the first returns false, and the second returns true and applies
        // the upgrade, raising the blueprint cap from 5 by 3 to 8.
        var blueprints = Tech(0, TechTreeState.ResearchTier.Tier0, 2);
        var upgrade = ScriptableObject.CreateInstance<UpgradeInfo>();
        upgrade.upgradeType = UpgradeType.Blueprints_MaxValue;
        upgrade.value = 3;
        upgrade.unlock = blueprints;
        // The cap is initialised before the tree is built, so the upgrade's value is added on top
        // of 5.
        GameState.blueprintCap.Init(5);
        var tech = NewTechTree(new List<UpgradeInfo> { upgrade }, blueprints);

        Assert.False(tech.ProcessScan(blueprints.uniqueId));
        Assert.True(tech.ProcessScan(blueprints.uniqueId));
        Assert.Equal(8, GameState.blueprintCap.intVal);

        // Deactivating returns true only while the tech is active, so a second call returns false.
        Assert.True(tech.DeactivateTech(blueprints.uniqueId));
        Assert.False(tech.IsUnlockActive(blueprints.uniqueId));
        Assert.False(tech.DeactivateTech(blueprints.uniqueId));
        // Research reactivates the tech without new scans, and the cap reads 8 again rather than
        // 11, so the upgrade is not applied twice.
        Assert.True(tech.TryResearchTech(blueprints.uniqueId));
        Assert.True(tech.IsUnlockActive(blueprints.uniqueId));
        Assert.Equal(8, GameState.blueprintCap.intVal);
    }

    [Fact]
    public void AQuestCompletesOnlyWhenAllItsEndConditionsHoldAndHandsOnToTheNext()
    {
        EngineLoop.Reset();
        Defines(new ResourceInfo[0]);
        var tech = NewTechTree(new List<UpgradeInfo>());
        var quests = NewQuestSystem();
        // next can never finish on its own because its only end condition is AlwaysFalse; it
        // starts only once quest is finished.
        var next = Quest(8, new AlwaysFalse());
        // All three end conditions must hold: both tier conditions are met once Tier1 is
        // available, and the skyhook condition only after 100 units of travel are reported.
        var quest = Quest(7,
            new OnReachingTier { tier = TechTreeState.ResearchTier.Tier0 },
            new OnSkyhookDistanceTraveled { distanceAmount = 100f },
            new OnReachingTier { tier = TechTreeState.ResearchTier.Tier1 });
        next._startConditions.Add(new OnFinishQuest { quest = quest });
        // A fresh DataMapping whose quest list holds next; next becomes Active in the same frame
        // that quest completes.
        DataMapping._instance = new GameObject("DataMapping").AddComponent<DataMapping>();
        DataMapping.instance.allQuests.Add(next);
        quests.StartQuest(quest);

        tech.MarkResearchTiersAvailable(TechTreeState.ResearchTier.Tier1);
        EngineLoop.RunFrame();
        Assert.True(quests.IsQuestActive(quest));
        Assert.Equal(QuestProgressionCondition.QuestStatus.Unstarted, quests.GetQuestStatusFromData(next));

        // Reporting exactly 100 meets the 100f requirement, so one frame completes quest.
        quests.OnSkyHookDistanceTravelled(100f);
        EngineLoop.RunFrame();
        Assert.True(quests.IsQuestCompleted(quest));
        Assert.False(quests.IsQuestActive(quest));
        Assert.Equal(QuestProgressionCondition.QuestStatus.Active, quests.GetQuestStatusFromData(next));

        var later = Quest(9, new AlwaysFalse());
        // A client status message with numStarted 1: the first id (later) comes out active and the
        // second (next) comes out completed, overriding next's local Active status.
        new QuestStatusInfo { questIDs = new[] { later.uniqueId, next.uniqueId }, numStarted = 1 }.ProcessOnClient();
        Assert.Equal(QuestProgressionCondition.QuestStatus.Completed, quests.GetQuestStatusFromData(next));
        Assert.False(quests.IsQuestActive(next));
        Assert.True(quests.IsQuestActive(later));
    }

    [Fact]
    public void AQuestsCoreRewardsAreCollectedAfterTheRewardDelay()
    {
        EngineLoop.Reset();
        Defines(new ResourceInfo[0]);
        NewTechTree(new List<UpgradeInfo>());
        var quests = NewQuestSystem();
        // The text speed is changed only for this test, and the LocalizationSettings instance is
        // cleared at the end so later tests do not inherit it.
        LocalizationSettings.instance.baseFTUTextSpeed = 0.05f;
        var quest = Quest(7, new OnReachingTier { tier = TechTreeState.ResearchTier.Tier0 });
        // The two core rewards add 2 + 1 = 3 cores; the resource reward does not count toward
        // cores.
        quest._reward = new List<Reward>
        {
            new Reward { type = Reward.Type.Core, quantity = 2 },
            new Reward { type = Reward.Type.Resource, quantity = 5 },
            new Reward { type = Reward.Type.Core, quantity = 1 },
        };
        int coresBefore = GameProgressTracker.instance.coresCollected;
        quests.StartQuest(quest);

        EngineLoop.RunFrame();
        Assert.True(quests.IsQuestCompleted(quest));
        // Cores are unchanged after 60 frames and up by 3 after 120, so the rewards are collected
        // between those points rather than at completion.
        for (int frame = 0; frame < 60; frame++) EngineLoop.RunFrame();
        Assert.Equal(coresBefore, GameProgressTracker.instance.coresCollected);
        for (int frame = 0; frame < 60; frame++) EngineLoop.RunFrame();
        Assert.Equal(coresBefore + 3, GameProgressTracker.instance.coresCollected);
        LocalizationSettings._instance = null;
    }

    [Fact]
    public void MachineConditionsSeeAnyMatchingMachineAndStayMetOnceMet()
    {
        EngineLoop.Reset();
        Defines(new ResourceInfo[0]);
        // A fresh MachineManager with every machine type registered, independent of any running
        // game.
        MachineManager._instance = new MachineManager();
        MachineManager.instance.RegisterAll();
        var conditions = new List<ProgressionCondition>();
        var genDef = ScriptableObject.CreateInstance<PowerGeneratorDefinition>();
        var generator = new PowerGeneratorInstance();
        genDef.InitInstance(ref generator);
        var generatorRef = MachineManager.instance.Add<PowerGeneratorInstance, PowerGeneratorDefinition>(generator);
        var generatorOn = new OnMachineTypeHasPower { machineType = MachineTypeEnum.PowerGenerator };
        var smelterOn = new OnMachineTypeHasPower { machineType = MachineTypeEnum.Smelter };

        // A newly added generator does not count as powered until UpdateAll has run once.
        Assert.False(generatorOn.Evaluate(conditions));
        MachineManager.instance.UpdateAll();
        Assert.False(smelterOn.Evaluate(conditions));
        Assert.True(generatorOn.Evaluate(conditions));
        // After the generator is destroyed a new condition object is false, but the one that was
        // already met stays true.
        MachineManager.instance.Destroy(generatorRef);
        Assert.False(new OnMachineTypeHasPower { machineType = MachineTypeEnum.PowerGenerator }.Evaluate(conditions));
        Assert.True(generatorOn.Evaluate(conditions));
        var runningSmelter = new SmelterInstance();
        ScriptableObject.CreateInstance<SmelterDefinition>().InitInstance(ref runningSmelter);
        // A smelter flagged showAsOn satisfies its condition as soon as it is added, with no
        // update.
        runningSmelter.commonInfo.showAsOn = true;
        MachineManager.instance.Add<SmelterInstance, SmelterDefinition>(runningSmelter);
        Assert.True(smelterOn.Evaluate(conditions));

        var stepperDef = ScriptableObject.CreateInstance<VoltageStepperDefinition>();
        var stepping = new VoltageStepperInstance();
        stepperDef.InitInstance(ref stepping);
        stepping.commonInfo.showAsOn = true;
        var idle = new VoltageStepperInstance();
        stepperDef.InitInstance(ref idle);
        // Only one of the two steppers shows as on, and that one is enough for OnVoltageStepped.
        var stepped = new OnVoltageStepped();
        Assert.False(stepped.Evaluate(conditions));
        MachineManager.instance.Add<VoltageStepperInstance, VoltageStepperDefinition>(stepping);
        MachineManager.instance.Add<VoltageStepperInstance, VoltageStepperDefinition>(idle);
        Assert.True(stepped.Evaluate(conditions));
    }

    [Fact]
    public void ResearchedTechsAndScansComeBackFromASaveFile()
    {
        EngineLoop.Reset();
        Defines(new ResourceInfo[0]);
        var basics = Tech(0, TechTreeState.ResearchTier.Tier0, 0);
        // plating needs basics and three scans, so it stays inactive through the save.
        var plating = Tech(1, TechTreeState.ResearchTier.Tier0, 3, basics);
        var tech = NewTechTree(new List<UpgradeInfo>(), basics, plating);
        Assert.True(tech.UnlockTech(basics.uniqueId, false));
        Assert.False(tech.ProcessScan(plating.uniqueId));
        // A minimal save holding metadata, an empty player list and the tree's state, written to a
        // unique temp file, read back, then deleted.
        var state = new SaveState { metadata = new SaveState.SaveMetadata { worldName = "Tech" }, playerSaves = new List<SaveState.PlayerSaveInfo>(), techTree = new SaveState.TechTreeSaveInfo() };
        tech.WriteSaveState(state.techTree);
        string path = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".dat");
        SaveState.BlockingSave(path, state);
        var loaded = SaveState.LoadFileDataFromAbsolutePath(path);
        File.Delete(path);

        // A new tree over the same techs starts with basics inactive until the read restores it.
        // plating's one saved scan survives, so two more scans finish it and only the last returns
        // true.
        var restored = NewTechTree(new List<UpgradeInfo>(), basics, plating);
        Assert.False(restored.IsUnlockActive(basics.uniqueId));
        restored.ReadSaveState(loaded.techTree);
        Assert.True(restored.IsUnlockActive(basics.uniqueId));
        Assert.False(restored.IsUnlockActive(plating.uniqueId));
        Assert.False(restored.ProcessScan(plating.uniqueId));
        Assert.True(restored.ProcessScan(plating.uniqueId));
    }

    [Fact]
    public void AMissingEmptyOrCorruptSaveFileLoadsAsNothing()
    {
        EngineLoop.Reset();
        Defines(new ResourceInfo[0]);
        string path = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".dat");
        // A path that does not exist loads as null, both as an absolute path and by file name with
        // a leading slash.
        Assert.Null(SaveState.LoadFileDataFromAbsolutePath(path));
        Assert.Null(SaveState.LoadFileData("/" + Path.GetFileName(path)));

        // An empty file loads as null.
        File.WriteAllBytes(path, new byte[0]);
        Assert.Null(SaveState.LoadFileDataFromAbsolutePath(path));

        var state = new SaveState { metadata = new SaveState.SaveMetadata { worldName = "Test" }, playerSaves = new List<SaveState.PlayerSaveInfo>() };
        SaveState.BlockingSave(path, state);
        Assert.Equal("Test", SaveState.LoadFileDataFromAbsolutePath(path).metadata.worldName);
        byte[] saved = File.ReadAllBytes(path);
        // A valid save cut to half its bytes loads as null, and so does a short file of arbitrary
        // bytes.
        File.WriteAllBytes(path, saved[..(saved.Length / 2)]);
        Assert.Null(SaveState.LoadFileDataFromAbsolutePath(path));

        File.WriteAllBytes(path, new byte[] { 0, 7, 7, 7, 7, 7, 7, 7 });
        Assert.Null(SaveState.LoadFileDataFromAbsolutePath(path));
        File.Delete(path);

        // Reading from empty text, or from a JSON string with no characters, also gives null.
        Assert.Null(SaveState.ReadFromString(""));
        Assert.Null(SaveState.ReadFromString("\"\""));
    }
}
