/*
 * Menu for a production terminal. It shows the player's inventory beside the terminal's input
 * inventory and a list of upgrade costs, and its upgrade button applies the next upgrade locally
 * and may play a celebration. Open activates the terminal and marks it discovered, opens both
 * grids, hooks SoftRefresh to both storages' change callbacks and runs a hard then a soft refresh.
 * Close deactivates the terminal, and OnClose removes the hooks. SoftRefresh owns the button's
 * colour and click action; it uses upgradedThisFrame and canUpgradeStation to keep the button
 * disabled after an upgrade until the upgrade possibility changes.
 */
using System.Collections.Generic;
using FMODUnity;
using I2.Loc;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Discord;
using Unity.Mathematics;
using DG.Tweening;

public class ProductionTerminalMenu : MachineMenuWithInventoryUI<ProductionTerminalInstance>
{
    public static ProductionTerminalMenu instance;

    public void Awake() {
        // The last ProductionTerminalMenu to run Awake takes over the static field.
        instance = this;
    }

  public const string TERMINAL_TITLE_LOC_HASH = "E7BCCA83AC80068DC02FF85D1256D4C3F5F6F87922EB6ED96C478CB39E7294BB";
  public const string RESOURCE_LOC_HASH = "E1E940A77042125E28DD900095741F2EBCFEA0E59B67B3A66A698A12D1792159";
  public const string ENERGY_RESOURCE_LOC_HASH = "452C7B6D5F63EC51D5705ACB55121FEAA21A97FE341895272DEFFA02BD94BDEF";

  // input inventory slots
  public InventoryUI playerInventoryUI;
  public InventoryUI inputInventoryUI;
  
  [Space(10)]
  [SerializeField] public List<GrayedOutInventoryItem> inputGrayedOut;
  
  [Space(10)]
  [SerializeField] public TextMeshProUGUI upgradeResourceList;

  [Space(10)]
  [SerializeField] public ControllerInventoryButtonPrompts controllerBPs;
  [SerializeField] public MKBInventoryButtonPrompts mkbBPs;
  [SerializeField] public ButtonPromptUI controllerUpgradeStationBP;

  [Space(10)]
  [SerializeField] public ProductionTerminalUpgradeButton mouseUpgradeButton;
  [SerializeField] public GameObject closeButton;

  [Space(10)]
  [SerializeField] public Color validColor;
  [SerializeField] public Color invalidColor;

  public string validHex => ColorUtility.ToHtmlStringRGB(validColor);
  public string invalidHex => ColorUtility.ToHtmlStringRGB(invalidColor);

  [Space(10)]
  [SerializeField] public TextMeshProUGUI menuTitle;
  [SerializeField] public TextMeshProUGUI energyAvailable;
  [SerializeField] public TextMeshProUGUI energyRequired;
  [SerializeField] public TextMeshProUGUI rewardMessageTMPro;

  [Space(10)]
  [SerializeField] public ProductionTerminalDefinition popupTriggerTerminal;

  [Space(10)]
  [SerializeField] public ProductionTerminalCelebration celebration;

  public enum ProductionTerminalInventoryIndices
  {
    NONE = -2,
    Player = -1,
    Input = +0,
  }

  // terminal inventory UI
  [Space(10)]
  [Header("Terminal Inventory")]
  [SerializeField] public MouseInteraction resourceDropbox;
  [SerializeField] public CanvasGroup dropboxHighlight;

  // state variables
  public Vector2Int selectedCoords;
  public ProductionTerminalInventoryIndices _curInventoryIndex;
  public int prevUpgrade;
  public bool upgradedThisFrame;
  public bool canUpgradeStation;

  public ProductionTerminalInventoryIndices currentInventoryIndex => _curInventoryIndex;

  public InventoryResourceSlotUI selectedSlot
  {
    get
    {
      switch (_curInventoryIndex)
      {
        case ProductionTerminalInventoryIndices.Input:
          return inputInventoryUI.itemSlots[selectedCoords.x, selectedCoords.y];
        case ProductionTerminalInventoryIndices.Player:
          return 
            playerInventoryUI.itemSlots[selectedCoords.x, 
              selectedCoords.y];
        default:
          return playerInventoryUI.itemSlots[0, 0];
      }
    }
  }

  public ResourceStack selectedStack
  {
    get
    {
      switch (_curInventoryIndex)
      {
        case ProductionTerminalInventoryIndices.Player:
          return playerInventoryUI.storage.items[selectedCoords.x, selectedCoords.y];
        case ProductionTerminalInventoryIndices.Input:
          return inputInventoryUI.storage.items[selectedCoords.x, selectedCoords.y];
      }
      return new ResourceStack();
    }
  }

  public bool ProductionTerminalFilter(int resId)
  {
    return _resMask.HasResource(resId);
  }

  public override MachineTypeEnum GetMachineEnumType()
  {
    return MachineTypeEnum.ProductionTerminal;
  }

  /// <summary>
  /// Reads popupTriggerTerminal's title key, so that field must be set before Start runs.
  /// </summary>
  public override void Start()
  {
    caredSlotColor = MachineManager.instance.defaultOutputSlotColor;

    rewardMessageTMPro.text = Loc.Get(popupTriggerTerminal.popup_titleLocKey);
  }

  public override void Init()
  {
    playerInventoryUI.customInventoryFilter = ProductionTerminalFilter;
    inputInventoryUI.customInventoryFilter = ProductionTerminalFilter;

    playerInventoryUI.sortingPriority = InventorySortingPriority.LastHovered;
    inputInventoryUI.sortingPriority = InventorySortingPriority.LastHovered;

    // initialize custom slot colors
    for (int i = 0; i < inputInventoryUI.height; ++i)
    {
      for (int j = 0; j < inputInventoryUI.width; ++j)
      {
        inputInventoryUI.itemSlots[j, i].caredColor = validColor;
        inputInventoryUI.itemSlots[j, i].unCaredColor = invalidColor;
      }
    }
  }

  public override void ProcessInput()
  {
    _inputController.Update();

    // While the reference is valid, each input pass sets the title to the localized name of the
    // processed resource.
    if (_inventoryRef.IsValid())
      menuTitle.text = ResourceInfo.GetCustomLocalizedResourceString(_inventoryRef.Get().processor.processable.resourceInfo);

    playerInventoryUI.isSelected = currentInventoryIndex == ProductionTerminalInventoryIndices.Player;
    inputInventoryUI.isSelected = currentInventoryIndex == ProductionTerminalInventoryIndices.Input;

    playerInputState = _inputController.PollInputState(playerInventoryUI, inputInventoryUI);

    ProcessJoystick();

    ProcessButtonPresses();
  }

  public override void SoftRefresh()
  {
    // canUpgradeNow is compared with canUpgradeStation, which holds the value stored at the end of
    // the previous call.
    bool canUpgradeNow = _inventoryRef.Get().CanUpgrade();

    // After TryUpgrade sets upgradedThisFrame, the button stays inert until CanUpgrade changes. If
    // it was true before and is false now, the flag clears and the button gets the valid colour
    // with an empty action. If the value is unchanged, this block leaves the button alone. Once
    // the flag is clear, the button binds TryUpgrade with the valid colour when an upgrade is
    // possible, and otherwise shows the invalid colour with no action.
    if (upgradedThisFrame && canUpgradeStation != canUpgradeNow)
    {
      upgradedThisFrame = false;
      mouseUpgradeButton.buttonBG.color = mouseUpgradeButton.validButtonColor;
      mouseUpgradeButton.SetClickCallback();
    }
    else if (!upgradedThisFrame)
    {
      if (canUpgradeNow)
      {
        mouseUpgradeButton.buttonBG.color = mouseUpgradeButton.validButtonColor;
        mouseUpgradeButton.SetClickCallback(TryUpgrade);
      }
      else
      {
        mouseUpgradeButton.buttonBG.color = mouseUpgradeButton.invalidButtonColor;
        mouseUpgradeButton.SetClickCallback();
      }
    }

    // Grids and requirements are redrawn only when a processor exists and its stage differs from
    // prevUpgrade.
    if (_inventoryRef.Get().processor != null && prevUpgrade != _inventoryRef.Get().processor.upgradeStage)
    {
      playerInventoryUI.Refresh();
      inputInventoryUI.Refresh();
      RefreshUpgradeRequirements();
    }

    UpdateInteractionButtons();

    ghostInventory.RefreshReservedItems();

    // Stored last so the next SoftRefresh can detect a change in CanUpgrade.
    canUpgradeStation = canUpgradeNow;
  }

  public override void OnOpen()
  {
    interactionButtons.enableTransfer = false;
    interactionButtons.enableDropOff = false;

    UpdateInteractionButtons();
  }

  public override void Close()
  {
    base.Close();

    // Pairs with SetActive(true) in Open.
    _inventoryRef.Get().SetActive(false);
  }

  public override void OnClose(bool closeCarouselUI = true)
  {
    playerInventoryUI.storage.onChangedCallback -= SoftRefresh;
    inputInventoryUI.storage.onChangedCallback -= SoftRefresh;

    inputInventoryUI.Close();
    _inventoryRef = default;
  }

  public void ProcessButtonPresses()
  {
    _inputController.ProcessInput();

    if (_toolsController.shouldUseTools)
      _toolsController.Process();
  }

  public void ProcessJoystick()
  {
    if (_curInventoryIndex == ProductionTerminalInventoryIndices.Player && !(selectedSlot is InventorySlotUI))
    {
      selectedCoords.x = playerInventoryUI.selectedCoords.x;
      selectedCoords.y = playerInventoryUI.selectedCoords.y;
    }
    else if (_curInventoryIndex == ProductionTerminalInventoryIndices.Input && !(selectedSlot is InventorySlotUI))
    {
      selectedCoords.x = inputInventoryUI.selectedCoords.x;
      selectedCoords.y = inputInventoryUI.selectedCoords.y;
    }
  }

  public override void Open(in MachineInstanceRef<ProductionTerminalInstance> prodTerminal)
  {
    ghostInventory = prodTerminal.Get().input;
    _inventoryRef = prodTerminal;
    InventoryUIController.openMachine = prodTerminal;

    // The terminal is activated and marked discovered before its grids open.
    _inventoryRef.Get().SetActive(true);
    _inventoryRef.Get().MarkAsDiscovered();

    playerInventoryUI.OpenWrapper(StorageUser.terminalInventoryAccess);
    inputInventoryUI.Open(prodTerminal.Get().input);
    inputInventoryUI.OnOpen();

    playerInventoryUI.storage.onChangedCallback += SoftRefresh;
    inputInventoryUI.storage.onChangedCallback += SoftRefresh;
    
    // The button is not bound here. The SoftRefresh after HardRefresh sets its colour and click
    // action from CanUpgrade.
    RefreshUpgradeRequirements();
    HardRefresh();
    SoftRefresh();

    resourceDropbox.SetCallback(MouseExitHoverInventory, MouseInteractionType.OnPointerExit);
    resourceDropbox.SetCallback(MouseHoverInventory, MouseInteractionType.OnPointerEnter);
    UpdateInteractionButtons();

    // Any celebration still playing is stopped each time the menu opens.
    celebration.Stop();
  }

  public override void HardRefresh()
  {
    playerInventoryUI.Refresh();
    inputInventoryUI.Refresh();

    // Enabled only with a valid reference. Alpha becomes 1 then and otherwise keeps its value.
    panelGroup.enabled = _inventoryRef.IsValid();

    if (_inventoryRef.IsValid())
      canvasGroup.alpha = 1f;

    foreach (GrayedOutInventoryItem item in inputGrayedOut)
      item.UpdateGrayedOut(_inventoryRef.Get().upgradeCostDict);

    var upgradeCosts = _inventoryRef.Get().upgradeCostStrings;
    int length = upgradeCosts.Length;

    string costText = "";
    // Entries are joined with newlines only between them: ["4 A", "2 B"] becomes "4 A\n2 B". An
    // empty array gives empty text.
    for (int i = 0; i < length; ++i)
      costText += (i > 0 ? "\n" : "") + upgradeCosts[i];
    upgradeResourceList.SetText(costText);

    RefreshUpgradeRequirements();
  }
  
  public void TryUpgrade()
  {
    // Nothing happens if CanUpgrade is false or if ApplyUpgrade reports failure.
    if (_inventoryRef.Get().CanUpgrade())
    {
      int oldStage = _inventoryRef.Get().processor.upgradeStage;

      bool upgradeSuccess = _inventoryRef.Get().ApplyUpgrade();

      if (upgradeSuccess)
      {
        // On success MachineManager is given the upgraded processor. The celebration plays only
        // when the stage crosses 3: going from 2 to 3 celebrates, but going from 3 to 4 does not.
        MachineManager.instance.UpgradeProcessor(_inventoryRef.Get().processor);

        // celebration or no?
        if (_inventoryRef.Get().processor.upgradeStage >= 3 && oldStage < 3)
        {
          celebration.PlayCelebration();
        }
        else
        {
          // Without a celebration, the button is disabled and the flag is set, so SoftRefresh
          // keeps it inert until CanUpgrade changes. The celebration branch leaves the flag unset.
          upgradedThisFrame = true;
          mouseUpgradeButton.DisableButton();
        }

        // Redraws the grids, grayed-out items, cost text and requirements for the new stage.
        HardRefresh();
      }
    }
  }

  public void MouseHoverInventory()
  {
    // DOKill stops any fade still running on the highlight, so the new 0.25 second fade starts
    // from the current alpha with no competing tween.
    dropboxHighlight.DOKill();
    dropboxHighlight.DOFade(1.0f, 0.25f);
  }
  
  public void MouseExitHoverInventory()
  {
    dropboxHighlight.DOKill();
    dropboxHighlight.DOFade(0.0f, 0.25f);
  }

  public void OpenDiscordRoleLink()
  {
    // The discard drops the returned value. The call passes ProductionTerminalLink's application
    // and launch ids.
    _ = ActiveDiscordManager.instance.DisplayOpenActivityInvite(ProductionTerminalLink.applicationId, ProductionTerminalLink.launchId);
  }

  /// <summary>The production terminal menu's view that the game scene held: its input inventory (the terminal's 4 slots), the player's, the requirement list, title, upgrade button, dropbox and celebration.</summary>
  public static ProductionTerminalMenu CreateView(Transform parent)
  {
    var menu = CreateMenuView<ProductionTerminalMenu>(parent);
    T Part<T>(string name) where T : Component => CreatePart<T>(name, menu.transform);
    menu.inputInventoryUI = InventoryUI.CreateView(menu.transform, "Input", 4);
    menu.playerInventoryUI = InventoryUI.CreateView(menu.transform, "Player", 0);
    menu.inputGrayedOut = new List<GrayedOutInventoryItem>();
    menu.upgradeResourceList = Part<TextMeshProUGUI>("UpgradeResourceList");
    menu.menuTitle = Part<TextMeshProUGUI>("MenuTitle");
    menu.rewardMessageTMPro = Part<TextMeshProUGUI>("RewardMessage");
    menu.panelGroup = Part<CanvasGroup>("Panel");
    menu.mouseUpgradeButton = Part<ProductionTerminalUpgradeButton>("UpgradeButton");
    // An Image is added to the button's own object to act as the background that SoftRefresh and
    // DisableButton recolour.
    menu.mouseUpgradeButton.buttonBG = menu.mouseUpgradeButton.gameObject.AddComponent<Image>();
    menu.resourceDropbox = Part<MouseInteraction>("ResourceDropbox");
    menu.celebration = Part<ProductionTerminalCelebration>("Celebration");
    // Takes the first buildable resource that is a ProductionTerminalDefinition. If none matches,
    // Find returns null and the field stays null.
    menu.popupTriggerTerminal = GameDefines.instance.buildableResources.Find(info => info is ProductionTerminalDefinition) as ProductionTerminalDefinition;
    return menu;
  }
}
