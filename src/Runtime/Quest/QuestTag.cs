/*
 * Quest tag asset with priority and pin defaults, plus a visual and a sound choice for quest start
 * and completion. Each choice defaults to None, the first member of its enum.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Quest Tag", menuName = "Quest System/Quest Tag")]
public class QuestTag : ScriptableObject
{
    public bool priority = false;
    public bool defaultPinned = false;

    public QuestVisual startVisual;
    public QuestSound startSound;
    public QuestVisual completeVisual;
    public QuestSound completeSound;

    public enum QuestVisual
    {
        None,
        StartBanner,
        CompleteBanner
    }

    public enum QuestSound
    {
        None,
        NewQuest
    }
}
