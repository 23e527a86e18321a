/*
 * Drives the mouse-and-keyboard inventory button prompts. UpdatePrompts asks the scene's
 * MouseUICanvas whether a stack is held and shows exactly one of the pick-up or drop prompts. The
 * take-all prompt is switched on or off and given its resource sprite separately.
 */
using UnityEngine;
using UnityEngine.UI;

public class MKBInventoryButtonPrompts : MonoBehaviour
{
    [Header("Button Prompts")]
    [SerializeField] public ButtonPromptUI pickUpStackPrompt;
    [SerializeField] public ButtonPromptUI dropStackPrompt;
    [SerializeField] public ButtonPromptUI pickUpHalfPrompt;
    [SerializeField] public ButtonPromptUI dropOnePrompt;
    [SerializeField] public ButtonPromptUI transferStackPrompt;
    [SerializeField] public ButtonPromptUI transferAllPrompt;
    [SerializeField] public ButtonPromptUI transferHalfStackPrompt;
    [SerializeField] public ButtonPromptUI takeAllPrompt;

    public void UpdatePrompts()
    {
        // FindObjectOfType searches the scene on every call, so a MouseUICanvas must exist
        // whenever this runs.
        UpdatePickUpDropPrompts(FindObjectOfType<MouseUICanvas>().isHoldingStack);
    }


    public void UpdateTakeAllResource(Sprite newSprite)
    {
        takeAllPrompt.resourceImage.sprite = newSprite;
    }

    public void ToggleTakeAllPrompt(bool turnOn)
    {
        takeAllPrompt.gameObject.SetActive(turnOn);
    }

    public void UpdatePickUpDropPrompts(bool holdingStack)
    {
        // The two flags are opposites, so holdingStack true shows only the drop prompt and false
        // shows only the pick-up prompt.
        pickUpStackPrompt.gameObject.SetActive(!holdingStack);
        dropStackPrompt.gameObject.SetActive(holdingStack);
    }
}
