/*
 * Lazily created singleton that records which tutorial popups have fired and forwards trigger-zone
 * questions to the scene's quest system. Each popup fires once, because the name set rejects
 * repeats. The zone checks also come in float forms that return 1 or 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public static TutorialManager _instance;

    public static TutorialManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("TutorialManager").AddComponent<TutorialManager>();
            }
            return _instance;
        }
    }

    public readonly HashSet<string> triggeredPopups = new HashSet<string>();

    public PlayerQuestSystem questSystem
    {
        get
        {
            // Searches the scene on every access instead of caching the result.
            return FindObjectOfType<PlayerQuestSystem>();
        }
    }

    public bool TryTriggerTutorialPopup(string popupName, bool condition = true)
    {
        // The condition is checked first, so a false condition leaves the name unrecorded and the
        // popup can still fire later. Add returns false on a repeat, so the first true call with
        // "Build" gives true and the second gives false.
        return condition && triggeredPopups.Add(popupName);
    }

    public bool CheckEnterTriggerZone(string tag)
    {
        return questSystem.HasEnteredTriggerZone(tag);
    }

    public float TimeEnteredTriggerZone(string tag)
    {
        // Gives 1 when the zone was entered and 0 otherwise; no time is measured.
        return CheckEnterTriggerZone(tag) ? 1f : 0f;
    }

    public bool CheckHasPowerWithinTriggerZone(string tag)
    {
        return questSystem.HasPowerWithinTriggerBox(tag);
    }

    public float TimeHasPowerWithinTriggerZone(string tag)
    {
        return CheckHasPowerWithinTriggerZone(tag) ? 1f : 0f;
    }
}
