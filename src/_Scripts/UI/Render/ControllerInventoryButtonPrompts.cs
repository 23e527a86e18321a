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
}
