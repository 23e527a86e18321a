/*
 * Menu for a resource gate. The player's inventory sits beside the gate's input inventory, a cost
 * list shows what the gate needs, and the upgrade button sends a complete-gate action to the
 * server. Open stores the gate reference, opens both grids, hooks SoftRefresh to both storages'
 * change callbacks and registers HardRefresh on every grid slot; OnClose removes the storage hooks
 * and clears the reference. The shared input and tools controllers handle input, while
 * _curInventoryIndex and selectedCoords pick the selected slot and stack.
 */
using System.Collections.Generic;
using FMODUnity;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Unity.Mathematics;

public class ResourceGateUI : MachineMenuWithInventoryUI<ResourceGateInstance>
{
  // input inventory slots
  public InventoryUI playerInventoryUI;
  public InventoryUI inputInventoryUI;
  
  [Space(10)]
  [SerializeField]
  public List<GrayedOutInventoryItem> inputGrayedOut;

  [Space(10)]
  [SerializeField]
  public TextMeshProUGUI terminalStatusText;
  [SerializeField]
  public TextMeshProUGUI upgradeResourceList;

  [Space(10)]
  [SerializeField]
  public ControllerInventoryButtonPrompts controllerBPs;
  [SerializeField]
  public MKBInventoryButtonPrompts mkbBPs;
  [SerializeField]
  public ButtonPromptUI controllerUpgradeStationBP;

  [Space(10)]
  [SerializeField]
  public ProductionTerminalUpgradeButton mouseUpgradeButton;

  [Space(10)]
  [SerializeField]
  public Color validColor;

  [SerializeField]
  public Color invalidColor;

  public string validHex => ColorUtility.ToHtmlStringRGB(validColor);
  public string invalidHex => ColorUtility.ToHtmlStringRGB(invalidColor);

  [Space(10)]
  [SerializeField]
  public TextMeshProUGUI menuTitle;

  /// <summary>
  /// Only Player and Input select a grid in the properties below. NONE and any other value take
  /// their fallback branches.
  /// </summary>
  public enum ResourceGateInventoryIndices
  {
    NONE = -2,
    Player = -1,
    Input = +0,
  }

  // terminal inventory UI
  [Space(10)]
  [Header("Terminal Inventory")]
  [SerializeField]
  public MouseInteraction resourceDropbox;
  [SerializeField]
  public CanvasGroup dropboxHighlight;
  
  // state variables
  public Vector2Int selectedCoords;
  public ResourceGateInventoryIndices _curInventoryIndex;
  public bool prevActivated;
  public bool upgradedThisFrame;
  public bool canUpgradeStation;

  public ResourceGateInventoryIndices currentInventoryIndex => _curInventoryIndex;

  public InventoryResourceSlotUI selectedSlot
  {
    get
    {
      // Any index other than Input or Player yields the player's top-left slot rather than using
      // selectedCoords.
      switch (_curInventoryIndex)
      {
        case ResourceGateInventoryIndices.Input:
          return inputInventoryUI.itemSlots[selectedCoords.x, selectedCoords.y];
        case ResourceGateInventoryIndices.Player:
          return playerInventoryUI.itemSlots[selectedCoords.x, selectedCoords.y];
        default:
          return playerInventoryUI.itemSlots[0, 0];
      }
    }
  }

  public ResourceStack selectedStack
  {
    get
    {
      // The fallback here is an empty stack, not the player's first stack.
      switch (_curInventoryIndex)
      {
        case ResourceGateInventoryIndices.Player:
          return playerInventoryUI.storage.items[selectedCoords.x, selectedCoords.y];
        case ResourceGateInventoryIndices.Input:
          return inputInventoryUI.storage.items[selectedCoords.x, selectedCoords.y];
      }
      return new ResourceStack();
    }
  }

  public bool ResourceGateFilter(int resId)
  {
    // Installed on both grids in Init, so both show only resources present in the resource mask.
    return _resMask.HasResource(resId);
  }

  public override MachineTypeEnum GetMachineEnumType()
  {
    return MachineTypeEnum.ResourceGate;
  }

  public override void Init()
  {
    playerInventoryUI.customInventoryFilter = ResourceGateFilter;
    inputInventoryUI.customInventoryFilter = ResourceGateFilter;

    playerInventoryUI.sortingPriority = InventorySortingPriority.LastHovered;
    inputInventoryUI.sortingPriority = InventorySortingPriority.LastHovered;

    // initialize custom slot colors
    for (int i = 0; i < inputInventoryUI.height; ++i)
    {
      // The first index is the column (j, up to width) and the second the row (i, up to height),
      // the same order as selectedCoords.x and .y.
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

    // The flags are set before polling so PollInputState knows which grid is active.
    playerInventoryUI.isSelected = currentInventoryIndex == ResourceGateInventoryIndices.Player;
    inputInventoryUI.isSelected = currentInventoryIndex == ResourceGateInventoryIndices.Input;

    playerInputState = _inputController.PollInputState(playerInventoryUI, inputInventoryUI);

    ProcessJoystick();

    ProcessButtonPresses();
  }

  public override void SoftRefresh()
  {
    // Called on each storage change of either grid while open. It updates the buttons and reserved
    // items; full grid redraws happen in HardRefresh.
    UpdateInteractionButtons();

    ghostInventory.RefreshReservedItems();
  }

  public override void OnOpen()
  {
    // This menu disables transfer and drop-off before redrawing its buttons.
    interactionButtons.enableTransfer = false;
    interactionButtons.enableDropOff = false;

    UpdateInteractionButtons();
  }

  public override void OnClose(bool closeCarouselUI = true)
  {
    // Removes the handlers added in Open, so storage changes no longer refresh this menu after it
    // closes.
    playerInventoryUI.storage.onChangedCallback -= SoftRefresh;
    inputInventoryUI.storage.onChangedCallback -= SoftRefresh;

    // The reference is cleared after the input grid closes, and stays cleared until the next Open.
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
    // While the selected slot is not an InventorySlotUI, selectedCoords copies the active grid's
    // cursor. For example, Input with its cursor at (0,3) sets selectedCoords to (0,3).
    if (_curInventoryIndex == ResourceGateInventoryIndices.Player && !(selectedSlot is InventorySlotUI))
    {
      selectedCoords.x = playerInventoryUI.selectedCoords.x;
      selectedCoords.y = playerInventoryUI.selectedCoords.y;
    }
    else if (_curInventoryIndex == ResourceGateInventoryIndices.Input && !(selectedSlot is InventorySlotUI))
    {
      selectedCoords.x = inputInventoryUI.selectedCoords.x;
      selectedCoords.y = inputInventoryUI.selectedCoords.y;
    }
  }

  public override void Open(in MachineInstanceRef<ResourceGateInstance> resourceGate)
  {
    // ghostInventory and _inventoryRef are set first because HardRefresh reads the gate through
    // _inventoryRef.
    ghostInventory = resourceGate.Get().input;
    _inventoryRef = resourceGate;
    InventoryUIController.openMachine = resourceGate;
    
    playerInventoryUI.OpenWrapper(StorageUser.terminalInventoryAccess);
    inputInventoryUI.Open(resourceGate.Get().input);
    inputInventoryUI.OnOpen();

    // Storage hooks are added once both grids are open. OnClose takes the same two off.
    playerInventoryUI.storage.onChangedCallback += SoftRefresh;
    inputInventoryUI.storage.onChangedCallback += SoftRefresh;

    RefreshUpgradeRequirements();
    HardRefresh();

    resourceDropbox.SetCallback(MouseExitHoverInventory, MouseInteractionType.OnPointerExit);
    resourceDropbox.SetCallback(MouseHoverInventory, MouseInteractionType.OnPointerEnter);
    mouseUpgradeButton.SetClickCallback(TryUpgrade);
    // Every slot of both grids registers HardRefresh for both callbacks under id i + 100. A grid
    // with 12 slots uses ids 100 through 111.
    foreach (InventoryUI grid in new[] { playerInventoryUI, inputInventoryUI })
      for (int i = 0; i < grid.slots.Count; ++i)
        grid.gridComponent.SetSlotCallback(i + 100, HardRefresh, HardRefresh);
    UpdateInteractionButtons();
  }

  public override void HardRefresh()
  {
    playerInventoryUI.Refresh();
    inputInventoryUI.Refresh();

    // Enabled only with a valid reference. Alpha becomes 1 then and is otherwise left unchanged.
    panelGroup.enabled = _inventoryRef.IsValid();

    if (_inventoryRef.IsValid())
      canvasGroup.alpha = 1f;

    foreach (GrayedOutInventoryItem item in inputGrayedOut)
      item.UpdateGrayedOut(_inventoryRef.Get().upgradeCostDict);

    var upgradeCosts = _inventoryRef.Get().upgradeCostStrings;
    int length = upgradeCosts.Length;

    string costText = "";
    // Newlines go between entries only: ["3 A", "1 B"] becomes "3 A\n1 B", and an empty array
    // gives empty text.
    for (int i = 0; i < length; ++i)
      costText += (i > 0 ? "\n" : "") + upgradeCosts[i];
    upgradeResourceList.SetText(costText);

    RefreshUpgradeRequirements();
  }

  public void TryUpgrade()
  {
    // Sends the complete-gate action for this gate's id to the server. The refresh right after it
    // does not wait for a reply.
    GeneralSimManager.instance.SendMessageToServerFromClient(new CompleteResourceGateAction { actionType = NetworkAction.NetworkActionType.CompleteResourceGate, info = new CompleteResourceGateInfo { machineId = _inventoryRef.instanceId } });
    HardRefresh();
  }

  public void MouseHoverInventory()
  {
    
  }

  public void MouseExitHoverInventory()
  {
   
  }

  /// <summary>The resource gate menu's view that the game scene held: its inventories, the list of what it needs, its panel, dropbox and upgrade button.</summary>
  public static ResourceGateUI CreateView(Transform parent)
  {
    var menu = CreateMenuView<ResourceGateUI>(parent);
    T Part<T>(string name) where T : Component => CreatePart<T>(name, menu.transform);
    menu.playerInventoryUI = InventoryUI.CreateView(menu.transform, "Player", 0);
    menu.inputInventoryUI = InventoryUI.CreateView(menu.transform, "Input", 4);
    // The gray-out list starts empty, so the loop over it in HardRefresh does nothing until items
    // are added.
    menu.inputGrayedOut = new List<GrayedOutInventoryItem>();
    menu.upgradeResourceList = Part<TextMeshProUGUI>("UpgradeResourceList");
    menu.panelGroup = Part<CanvasGroup>("Panel");
    menu.resourceDropbox = Part<MouseInteraction>("ResourceDropbox");
    menu.mouseUpgradeButton = Part<ProductionTerminalUpgradeButton>("UpgradeButton");
    return menu;
  }
}
