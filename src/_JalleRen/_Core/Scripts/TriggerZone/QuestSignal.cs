/*
 * Each LateUpdate, if a HUD marker is assigned, shows it when no journal-tracked quest is set or
 * that quest is this one, and hides it otherwise. SetActive is called only when the state changes,
 * and wasVisible records the result.
 */
using UnityEngine;

public class QuestSignal : MonoBehaviour
{
    [SerializeField] public QuestData quest;
    [SerializeField] public GameObject hudMarker;
    [SerializeField] public QuestData journalTrackedQuest;

    public bool wasVisible;
    public bool shouldSetVisible
	{
        get
		{
            return journalTrackedQuest == null || journalTrackedQuest == quest;
        }
    }

    public void LateUpdate()
    {
        if(hudMarker)
        {
            bool shouldBeVisible = shouldSetVisible;
            if(hudMarker.activeSelf != shouldBeVisible)
            {
                hudMarker.SetActive(shouldBeVisible);
            }
            wasVisible = shouldBeVisible;
        }
    }
}
