/*
 * Holds five button prompts. Matches tests whether an EventTracker last recorded this prompt set
 * with the same order flag, and can optionally record them.
 */
using UnityEngine;

public class ControllerInventoryButtonPrompts : MonoBehaviour {
    [Header("Button Prompts")]
    [SerializeField]
    public ButtonPromptUI takeAllPrompt;

    [SerializeField]
    public ButtonPromptUI transferAllPrompt;

    [SerializeField]
    public ButtonPromptUI transferHalfPrompt;

    [SerializeField]
    public ButtonPromptUI transferOnePrompt;

    [SerializeField]
    public ButtonPromptUI exitMenuPrompt;

    public bool Matches(EventTracker tracker, bool invertOrder, bool updateContent) {
        bool matches = tracker.prompts == this && tracker.invertOrder == invertOrder;
        // Recording happens after the comparison. A call that records new values still returns
        // false, and an identical call after it returns true.
        if (updateContent) {
            tracker.prompts = this;
            tracker.invertOrder = invertOrder;
        }
        return matches;
    }
}
