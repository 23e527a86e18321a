using UnityEngine;
using UnityEngine.UI;
using TLC;
using TLC.Input;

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
        UpdatePickUpDropPrompts(game.player.mouseUI.isHoldingStack);
    }


    public void UpdateTakeAllResource(Sprite newSprite)
    {
        takeAllPrompt.iconImage.sprite = newSprite;
    }

    public void ToggleTakeAllPrompt(bool turnOn)
    {
        takeAllPrompt.xfm.gameObject.SetActive(turnOn);
    }

    public void UpdatePickUpDropPrompts(bool holdingStack)
    {
        pickUpStackPrompt.xfm.gameObject.SetActive(!holdingStack);
        dropStackPrompt.xfm.gameObject.SetActive(holdingStack);
    }
}
