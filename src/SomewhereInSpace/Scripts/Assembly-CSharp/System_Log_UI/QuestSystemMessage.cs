/*
 * Log entry for a quest starting or completing, keyed by the quest's hash. The startingQuest flag
 * chooses between the "New Quest" and "Quest Complete!" wording.
 */
using UnityEngine;

public class QuestSystemMessage : SystemMessageInfo
{
    public QuestData quest;
    public bool startingQuest;

    public override MessageType type => MessageType.Quest;
    public override int ID => quest.GetHashCode();

    /// <summary>
    /// startingQuest defaults to false, so SystemLogUI.CompleteQuest gets the completion text while
    /// StartQuest passes true.
    /// </summary>
    public QuestSystemMessage(QuestData quest, string senderDisplayName = "", bool startingQuest = false)
    {
        this.quest = quest;
        this.senderDisplayName = senderDisplayName;
        this.startingQuest = startingQuest;
    }

    public override string ToString()
    {
        if (startingQuest) return "New Quest: " + GetTextHighlightColor() + quest.title + "</color>";
        return "Quest Complete! : " + GetTextHighlightColor() + quest.title + "</color>";
    }
}
