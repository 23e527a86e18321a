/*
 * Quest-driven conditions sharing a base that holds a QuestData and a lock flag. Each subclass
 * names the quest status that unlocks it, and ChangeLockBecauseOfQuest turns the live status from
 * PlayerQuestSystem into lockedBecauseOfQuest with a bit test. The two timer conditions refresh
 * the lock at the start of both Evaluate and Progress, and return false or 0 while locked. The
 * start and finish conditions skip the lock and read the quest's Progressable state directly.
 */
using System.Collections.Generic;
using UnityEngine;

using NaughtyAttributes;

// ---------------------------------------------------------------------------------------------------------------------
// Content     : Progression conditions relating to quests.
// ---------------------------------------------------------------------------------------------------------------------
[System.Serializable]
public class QuestProgressionCondition : ProgressionCondition
{
    /// <summary>
    /// Subclass Evaluate and Progress read quest.Progressable without a null check; only
    /// OnStartQuest.Init tests for null.
    /// </summary>
    [SerializeField] public QuestData quest;
    public bool lockedBecauseOfQuest = false;
    public QuestData Quest => quest;

    //---------------------------------------------------------------------------------------------------------------------    
    public enum QuestStatus
    {
        /// <summary>
        /// Each status is a distinct bit, so it can be tested against unlockWhenQuestIsStatus with
        /// a bitwise AND.
        /// </summary>
        Unstarted = 1 << 0,
        Active = 1 << 1,
        Completed = 1 << 2,
    }

    public virtual QuestStatus unlockWhenQuestIsStatus => QuestStatus.Completed;

    //---------------------------------------------------------------------------------------------------------------------
    // React to changes of status of the main quest of the condition. Handles locking this condition.
    // Call this every frame when entering the evaluate of a QuestProgressionCondition condition. currentStatus is the
    // current status of the quest.
    public void ChangeLockBecauseOfQuest(QuestStatus currentStatus)
    {
        // The condition is locked when the current status lacks the unlock bit, and always while
        // the quest is Active. With unlock status Completed, Completed gives 4 & 4 = 4, so it is
        // unlocked; Unstarted gives 1 & 4 = 0, so it is locked. Because the Active test is
        // separate, a subclass whose unlock status is Active would still be locked by this method.
        lockedBecauseOfQuest = ((currentStatus & unlockWhenQuestIsStatus) == 0) || (currentStatus == QuestStatus.Active);
    }

    public override string name => "Quest";

    public override bool showProgressBar => false;

    // ---------------------------------------------------------------------------------------------------------------------
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return false;
    }

    // ---------------------------------------------------------------------------------------------------------------------
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return 0.0f;
    }

    public bool ShouldTransitionTo(QuestData changedQuest, QuestStatus currentStatus)
    {
        // Only quest identity is compared; currentStatus is ignored, so any status change of this
        // condition's quest returns true.
        return changedQuest == quest;
    }
}
[System.Serializable]
public class OnQuestNotCompletedTimer : QuestProgressionCondition
{
    public override string name => "On Quest Not Completed Timer";

    [SerializeField] public int timerDuration;

    /// <summary>
    /// Unlocked only while the quest is Unstarted; once it is Active or Completed, Evaluate returns
    /// false and Progress returns 0.
    /// </summary>
    public override QuestStatus unlockWhenQuestIsStatus => QuestStatus.Unstarted;

    // ---------------------------------------------------------------------------------------------------------------------
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Every QuestProgressionCondition condition needs to track the state of the main quest of that condition to handle
        // unlocked/locked. Refresh the lock state because of the main quest.
        ChangeLockBecauseOfQuest(PlayerQuestSystem.instance.GetQuestStatusFromData(quest));

        if (lockedBecauseOfQuest)
            return false;

        // The timer must strictly exceed timerDuration: with timerDuration 30, a timer of 30 fails
        // and 31 passes.
        return !quest.Progressable.HasStarted && timerDuration < PlayerQuestSystem.instance.questTimerTotalRealTimeSeconds;
    }

    public override bool showProgressBar => true;

    // ---------------------------------------------------------------------------------------------------------------------
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        ChangeLockBecauseOfQuest(PlayerQuestSystem.instance.GetQuestStatusFromData(quest));
        if (lockedBecauseOfQuest) return 0.0f;

        // InverseLerp clamps to 0..1, so timerDuration 60 with the timer at 15 gives 0.25. With
        // timerDuration 0, both ends are equal and it returns 0.
        return Mathf.InverseLerp(0, timerDuration, PlayerQuestSystem.instance.questTimerTotalRealTimeSeconds);
    }
}

[System.Serializable]
public class OnQuestAfterCompletedTimer : QuestProgressionCondition
{
    public override string name => "On Quest After Completed Timer";

    [SerializeField] public int timerDuration;

    public override QuestStatus unlockWhenQuestIsStatus => QuestStatus.Completed;

    // ---------------------------------------------------------------------------------------------------------------------
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Every QuestProgressionCondition condition needs to track the state of the main quest of that condition to handle
        // unlocked/locked. Refresh the lock state because of the main quest.
        ChangeLockBecauseOfQuest(PlayerQuestSystem.instance.GetQuestStatusFromData(quest));

        if (lockedBecauseOfQuest)
            return false;

        // Needs the Completed status, IsCompleted and a timer past timerDuration, all at once.
        return (quest.Progressable.IsCompleted && timerDuration < PlayerQuestSystem.instance.questTimerTotalRealTimeSeconds);
    }

    public override bool showProgressBar => true;

    // ---------------------------------------------------------------------------------------------------------------------
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        ChangeLockBecauseOfQuest(PlayerQuestSystem.instance.GetQuestStatusFromData(quest));
        if (lockedBecauseOfQuest) return 0.0f;

        return Mathf.InverseLerp(0, timerDuration, PlayerQuestSystem.instance.questTimerTotalRealTimeSeconds);
    }
}

[System.Serializable]
public class OnFinishQuest : QuestProgressionCondition
{
    public override string name => "On Finish Quest";

    public override QuestStatus unlockWhenQuestIsStatus => QuestStatus.Active;

    // ---------------------------------------------------------------------------------------------------------------------
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Never calls ChangeLockBecauseOfQuest, so the Active unlock status has no effect here and
        // the lock flag keeps its last value.
        return quest.Progressable.IsCompleted;
    }

    public override bool showProgressBar => true;

    // ---------------------------------------------------------------------------------------------------------------------
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return quest.Progressable.IsCompleted ? 1.0f : 0.0f;
    }
}

[System.Serializable]
public class OnStartQuest : QuestProgressionCondition
{
    public override string name => "On Start Quest";

    public override QuestStatus unlockWhenQuestIsStatus => QuestStatus.Unstarted;

    public override void Init()
    {
        if(quest != null) 
        {
            // A quest that has already started or finished before Init makes the condition start
            // dormant; the base WakeUp clears that flag.
            dormant = quest.Progressable.HasCompletedOrStarted;
        }
    }

    // ---------------------------------------------------------------------------------------------------------------------
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Stays true after completion, since finished quests also count.
        return quest.Progressable.HasCompletedOrStarted;
    }

    public override bool showProgressBar => true;

    // ---------------------------------------------------------------------------------------------------------------------
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return quest.Progressable.HasCompletedOrStarted ? 1.0f : 0.0f;
    }
}
