/*
 * Menu for a planter. It shows the player's inventory, the planter's output inventory and a list
 * of plant slots, each showing a planted seed's key and size. Open prepares the input controller
 * for this planter, opens both grids, hooks SoftRefresh to both storages and runs a hard then a
 * soft refresh. SoftRefresh redraws the plant slots and grids and reports both inventories as
 * changed to ResourceStocker and their reservation lists. The grid filter passes only seeds within
 * the resource mask, and the current index plus selectedCoords choose the selected slot and stack.
 */
using System.Collections.Generic;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Unity.Mathematics;

public class PlanterUI : MachineMenuWithInventoryUI<PlanterInstance>
{
    public static PlanterUI instance;

    public void Awake() {
        // The last PlanterUI to run Awake replaces any earlier one in the static field.
        instance = this;
    }

  [SerializeField]
  public List<PlanterSlotUI> plantSlots;

  [Space(10)]
  public InventoryUI playerInventoryUI;
  public InventoryUI outputInventoryUI;

  [Space(10)]
  [SerializeField]
  public TextMeshProUGUI selectedInfoText;

  [Header("Button Prompts")]
  [SerializeField]
  public ControllerInventoryButtonPrompts controllerButtonPrompts;
  [SerializeField]
  public MKBInventoryButtonPrompts mkbButtonPrompts;

  public enum PlanterInventoryIndices
  {
    /// <summary>
    /// Only Player and Output map to a grid in the properties below. NONE and other values take the
    /// fallback branches.
    /// </summary>
    NONE = -2,
    Player = -1,
    Output = +0
  }

  // state variables
  public PlanterInventoryIndices _curInventoryIndex;
  public Vector2Int selectedCoords;
  public bool isOnPlayerInventory => _curInventoryIndex == PlanterInventoryIndices.Player;

  public ResourceStack selectedStack
  {
    get
    {
      switch (_curInventoryIndex)
      {
        case PlanterInventoryIndices.Player:
          return playerInventoryUI.storage.items[selectedCoords.x, selectedCoords.y];
        case PlanterInventoryIndices.Output:
          return outputInventoryUI.storage.items[selectedCoords.x, selectedCoords.y];
      }
      // With no grid selected, this returns a new empty stack.
      return new ResourceStack();
    }
  }

  public InventoryResourceSlotUI selectedSlot
  {
    get
    {
      switch (_curInventoryIndex)
      {
        case PlanterInventoryIndices.Output:
          return outputInventoryUI.itemSlots[selectedCoords.x, selectedCoords.y];
        case PlanterInventoryIndices.Player:
          return playerInventoryUI.itemSlots[selectedCoords.x, selectedCoords.y];
        default:
          // The fallback is the player's top-left slot, whatever selectedCoords holds.
          return playerInventoryUI.itemSlots[0, 0];
      }
    }
  }

  public override MachineTypeEnum GetMachineEnumType()
  {
    return MachineTypeEnum.Planter;
  }

  public override void Init()
  {
    // Custom resource mask filters
    playerInventoryUI.customInventoryFilter = PlanterFilter;
    outputInventoryUI.customInventoryFilter = PlanterFilter;

    playerInventoryUI.sortingPriority = InventorySortingPriority.LastHovered;
    outputInventoryUI.sortingPriority = InventorySortingPriority.LastHovered;

    // initialize slot colors
    for (int i = 0; i < outputInventoryUI.height; ++i)
    {
      // Slots are indexed [column, row], with j across the width and i down the height.
      for (int j = 0; j < outputInventoryUI.width; ++j)
      {
        // Cared and uncared output slots get the same colour, so the tint does not depend on that
        // state.
        outputInventoryUI.itemSlots[j, i].caredColor = MachineManager.instance.defaultOutputSlotColor;
        outputInventoryUI.itemSlots[j, i].unCaredColor = MachineManager.instance.defaultOutputSlotColor;
      }
    }
  }

  public override void Open(in MachineInstanceRef<PlanterInstance> planter)
  {
    // The input controller is prepared for this planter before the ghost inventory and reference
    // are set.
    _inputController.InitNative(planter);

    // ghostInventory here is the planter's own ghost inventory, not its output. SoftRefresh
    // refreshes the reservations of both.
    ghostInventory = planter.Get().ghostInventory;
    _inventoryRef = planter;
    InventoryUIController.openMachine = planter;

    ToggleCursor(CursorMode.ENABLE_CURSOR);

    playerInventoryUI.OpenWrapper(StorageUser.terminalInventoryAccess);
    outputInventoryUI.Open(planter.Get().outputInventory);
    outputInventoryUI.OnOpen();

    playerInventoryUI.storage.onChangedCallback += SoftRefresh;
    outputInventoryUI.storage.onChangedCallback += SoftRefresh;

    // The planters in the inventory UI are stateful per-instance and won't automatically refresh
    HardRefresh();
    SoftRefresh();
  }

  public override void ProcessInput()
  {
    // Every input pass marks the planter's ghost inventory as the last active storage user.
    StorageUser.LastActiveStorageUser = _inventoryRef.Get().ghostInventory;

    _inputController.Update();

    playerInventoryUI.isSelected = _curInventoryIndex == PlanterInventoryIndices.Player;
    outputInventoryUI.isSelected = _curInventoryIndex == PlanterInventoryIndices.Output;
    
    // The selection flags are set just above, so the poll sees the active grid.
    playerInputState = _inputController.PollInputState(playerInventoryUI, outputInventoryUI);

    // Shows the selected stack's localized name only when that stack's inventoryAPI equals the
    // current index; otherwise the text is cleared.
    selectedInfoText.text = _curInventoryIndex == selectedStack.inventoryAPI ? ResourceInfo.GetCustomLocalizedResourceString(selectedStack.info) : "";

    ProcessJoystick();

    ProcessButtonPresses();
  }

  public override void SoftRefresh()
  {
    int count = plantSlots.Count;
    for (int i = 0; i < count; ++i)
    {
      PlanterSlotUI planterSlot = plantSlots[i];

      // A slot with a valid plant reference shows that plant's preference key and final size. An
      // invalid reference clears the slot with null.
      if (planterSlot.plantReference.Valid)
        planterSlot.SetPlant(planterSlot.plantReference.instance.preferences.key, planterSlot.plantReference.instance.GetFinalSize());
      else
        planterSlot.SetPlant(null);
    }
    playerInventoryUI.Refresh();
    outputInventoryUI.Refresh();
    UpdateInteractionButtons();

    // Both the ghost and output inventories are reported as changed, and then each refreshes its
    // reserved items.
    ResourceStocker.NotifyChangedInventoryAPI(ghostInventory);
    ResourceStocker.NotifyChangedInventoryAPI(_inventoryRef.Get().outputInventory);

    ghostInventory.RefreshReservedItems();
    _inventoryRef.Get().outputInventory.RefreshReservedItems();
  }

  /// <summary>
  /// Chooses a full HardRefresh when asked; otherwise it runs SoftRefresh, which handles plant
  /// slots and notifications.
  /// </summary>
  public void Refresh(bool hardRefreshInventories = false)
  {
    if (hardRefreshInventories)
      HardRefresh();
    else
      SoftRefresh();
  }

  public bool PlanterFilter(int resId)
  {
    // Both tests must pass: a resource in the mask that is not a seed is rejected, and so is a
    // seed outside the mask.
    return _resMask.HasResource(resId) && SaveState.GetResInfoFromId(resId).IsSeed();
  }

  public void ProcessButtonPresses()
  {
    _inputController.ProcessInput();

    if (_toolsController.shouldUseTools)
      _toolsController.Process();
  }

  public void ProcessJoystick()
  {
    if (_curInventoryIndex == PlanterInventoryIndices.Player && !(selectedSlot is InventorySlotUI))
    {
      selectedCoords.x = playerInventoryUI.selectedCoords.x;
      selectedCoords.y = playerInventoryUI.selectedCoords.y;
    }
    else if (_curInventoryIndex == PlanterInventoryIndices.Output && !(selectedSlot is InventorySlotUI))
    {
      selectedCoords.x = outputInventoryUI.selectedCoords.x;
      selectedCoords.y = outputInventoryUI.selectedCoords.y;
    }
  }

  public override void OnOpen()
  {
    interactionButtons.enableTransfer = false;
    interactionButtons.enableDropOff = false;

    UpdateInteractionButtons();
  }

  public override void OnClose(bool closeCarouselUI = true)
  {
    // Removes the handlers Open added, so a closed menu stops refreshing on storage changes.
    playerInventoryUI.storage.onChangedCallback -= SoftRefresh;
    outputInventoryUI.storage.onChangedCallback -= SoftRefresh;

    outputInventoryUI.Close();
    _inventoryRef = default;
  }

  /// <summary>The planter menu's view that the game scene held: its plant slots, inventories and texts.</summary>
  public static PlanterUI CreateView(Transform parent)
  {
    var menu = CreateMenuView<PlanterUI>(parent);
    T Part<T>(string name) where T : Component => CreatePart<T>(name, menu.transform);
    menu.playerInventoryUI = InventoryUI.CreateView(menu.transform, "Player", 0);
    menu.outputInventoryUI = InventoryUI.CreateView(menu.transform, "Output", 4);
    // The plant slot list starts empty, so the SoftRefresh loop runs zero times until slots are
    // added.
    menu.plantSlots = new List<PlanterSlotUI>();
    menu.machineTypeText = Part<TextMeshProUGUI>("MachineType");
    menu.machineNumberText = Part<TextMeshProUGUI>("MachineNumber");
    menu.selectedInfoText = Part<TextMeshProUGUI>("SelectedInfo");
    menu.controllerButtonPrompts = Part<ControllerInventoryButtonPrompts>("ControllerButtonPrompts");
    menu.mkbButtonPrompts = Part<MKBInventoryButtonPrompts>("MKBButtonPrompts");
    return menu;
  }
}
