/*
 * Drives the terminal's upgrade or repair button: the owning menu rebinds its left-click action,
 * recolours its background and shows one of two status indicators. SetClickCallback replaces the
 * bound action instead of adding to it. When no action is given it binds an empty one, so a
 * disabled button stays bound but does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ProductionTerminalUpgradeButton : MouseInteraction
{
  public const string UPGRADE_LOC_STRING = "Upgrade Terminal";
  public const string REPAIR_LOC_STRING = "Repair Terminal";

  public const string UPGRADE_LOC_HASH = "FB856851B63109F5ECDFC02DBFF5217F5886E5F12A339D61A144765D3A0F95B9";
  public const string REPAIR_LOC_HASH = "584BF36FEDFC3995CACCD7437EA7A8ABAE2E775AA9BB787EFF225B892E8959AA";

  [SerializeField]
  public CanvasGroup buttonGroup;

  [SerializeField]
  public CanvasGroup highlight;
  
  [Header("Button Background")]
  [SerializeField]
  public Image buttonBG;

  [Header("Status Indicators")]
  [SerializeField]
  public TMPro.TextMeshProUGUI buttonStatusText;
  [SerializeField]
  public CanvasGroup insufficientFundsCG;
  [SerializeField]
  public CanvasGroup upgradeAvailableCG;

  [Header("Colors")]
  [SerializeField]
  public Color validButtonColor;
  [SerializeField]
  public Color invalidButtonColor;

  public bool canUpgrade;

  public void Start()
  {
    ToggleHighlight(false);
  }

  public void ToggleHighlight(bool on)
  {
  }

  public void UpdateButtonForResourceGate(bool upgradeable)
  {
    // The click action is reset to an empty one, so the button does nothing until its menu binds
    // an action. Both indicators are hidden, and the status text is set to
    // CritterLocalization.multipleResources.
    SetClickCallback();

    insufficientFundsCG.alpha = 0f;
    upgradeAvailableCG.alpha = 0f;

    buttonStatusText.text = CritterLocalization.multipleResources;
  }

  public void UpdateButton(bool upgradeable, int repairLevel)
  {
    // After this call a click does nothing until the caller binds an action again.
    SetClickCallback();

    // Exactly one indicator is visible: upgrade-available when upgradeable is true,
    // insufficient-funds otherwise.
    if (upgradeable)
    {
      insufficientFundsCG.alpha = 0f;
      upgradeAvailableCG.alpha = 1f;
    }
    else
    {
      insufficientFundsCG.alpha = 1f;
      upgradeAvailableCG.alpha = 0f;
    }
  }

  public void SetClickCallback(Action clickCallback = null)
  {
    // The left-click callback is removed before the new one is set, so only one action stays
    // bound. Calling with no argument binds an empty lambda.
    RemoveCallback(MouseInteractionType.OnLEFTCLICK);
    SetCallback(clickCallback ?? (() => { }));
  }
  
  public void DisableButton()
  {
    // ProductionTerminalMenu.TryUpgrade calls this after an upgrade that has no celebration. Its
    // SoftRefresh later restores the colour and the action.
    buttonBG.color = invalidButtonColor;
    SetClickCallback();
  }

  public void ToggleInteraction(bool interactionOn)
  {
    // When a CanvasGroup is not interactable, the selectables under it stop taking input.
    buttonGroup.interactable = interactionOn;
  }
}
