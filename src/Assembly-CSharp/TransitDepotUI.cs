/*
 * Runs the transit depot's menu. Open binds the depot's input and output inventories and records
 * which machine it was reached through, since canInteractWithInventories, derived from that
 * reference, gates the input panel, the name field and the next-station prompts. HardRefresh
 * rebuilds everything, including the arriving, unpacking and packing slot rows taken from the
 * depot's batches; SoftRefresh and the per-frame Refresh keep status and prompts current. If the
 * accessed reference becomes invalid, SwapDepotFocus points it back at this depot and hard
 * refreshes. The menu closes once the depot no longer exists.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using TMPro;
using Techtonica;
using UnityEngine;
using UnityEngine.EventSystems;

public class TransitDepotUI : MachineMenuWithInventoryUI<TransitDepotInstance>
{
	public static TransitDepotUI instance;

	public void Awake()
	{
		instance = this;
	}

	public enum TransitDepotInventoryIndices
	{
		/// <summary>
		/// Player is -1, Input 0 and Output 1, matching the indices passed to SetInventory and the
		/// cases in selectedStack and selectedSlot.
		/// </summary>
		NONE = -2,
		Player = -1,
		Input = 0,
		Output = 1
	}

	[Header("Inventories")]
	[SerializeField]
	public CanvasGroup outputInventoryCanvasGroup;

	[SerializeField]
	public CanvasGroup inputInventoryCanvasGroup;

	public InventoryUI inputInventoryUI;

	public InventoryUI playerInventoryUI;

	public InventoryUI outputInventoryUI;

	[Header("Info Slots")]
	[SerializeField]
	public TransitSystemResourceSlotUI[] unpackingSlots;

	[SerializeField]
	public TransitSystemResourceSlotUI[] packingSlots;

	[SerializeField]
	public TransitSystemResourceSlotUI[] arrivingSlots;

	[Header("UI Elements")]
	[SerializeField]
	public TextMeshProUGUI packingTimeText;

	[SerializeField]
	public TextMeshProUGUI capacityText;

	[SerializeField]
	public TextMeshProUGUI etaText;

	[SerializeField]
	public TextMeshProUGUI inputInventoryCountText;

	[SerializeField]
	public TextMeshProUGUI outputInventoryCountText;

	[SerializeField]
	public TextMeshProUGUI speedText;

	[SerializeField]
	public TextMeshProUGUI stateText;

	[SerializeField]
	public TextMeshProUGUI spikeEnergyAvailableText;

	[SerializeField]
	public TextMeshProUGUI spikeEnergyRequiredText;

	[SerializeField]
	public CanvasGroup needPowerPrompt;

	[Space(10f)]
	[SerializeField]
	public ActiveStatus status;

	[SerializeField]
	public NameInputField nameInputField;

	[Space(10f)]
	[SerializeField]
	public TextMeshProUGUI selectedInfoText;

	[Header("Button Prompts")]
	[SerializeField]
	public ControllerInventoryButtonPrompts controllerButtonPrompts;

	[SerializeField]
	public MKBInventoryButtonPrompts mkbButtonPrompts;

	[Space(10f)]
	[SerializeField]
	public ButtonPromptUI sortInventoryBP;

	[SerializeField]
	public ButtonPromptUI sortChestBP;

	[Space(10f)]
	[SerializeField]
	public ButtonPromptUI grabDropStackBP;

	[SerializeField]
	public ButtonPromptUI grabDrop1BP;

	[Space(10f)]
	[SerializeField]
	public GameObject[] nextStationBPs;

	/// <summary>
	/// Set true only while HardRefresh rebinds the inventories, then set back to false.
	/// </summary>
	public bool _isMenuSwap;

	/// <summary>
	/// The machine the menu was opened through, which can differ from the depot shown.
	/// </summary>
	public GenericMachineInstanceRef accessedDepotRef;

	/// <summary>
	/// True only when the access reference is valid and points at a transit depot or a transit
	/// pole; any other machine type leaves the inventories view-only.
	/// </summary>
	public bool canInteractWithInventories
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			GenericMachineInstanceRef genericMachineInstanceRef = accessedDepotRef;
			if (!genericMachineInstanceRef.IsValid())
			{
				return false;
			}
			return genericMachineInstanceRef.typeIndex == MachineTypeEnum.TransitDepot || genericMachineInstanceRef.typeIndex == MachineTypeEnum.TransitPole;
		}
	}

	/// <summary>
	/// Routes the selected stack by controlling index: -1 is the player, 0 input, 1 output. Any
	/// other index gives an empty stack.
	/// </summary>
	public ResourceStack selectedStack
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			switch (controllingInventoryIndex)
			{
			case -1:
				return playerInventoryUI.selectedStack;
			case 0:
				return inputInventoryUI.selectedStack;
			case 1:
				return outputInventoryUI.selectedStack;
			default:
				return ResourceStack.EMPTY;
			}
		}
	}

	public InventoryResourceSlotUI selectedSlot
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			switch (controllingInventoryIndex)
			{
			case -1:
				return playerInventoryUI.selectedSlot;
			case 0:
				return inputInventoryUI.selectedSlot;
			case 1:
				return outputInventoryUI.selectedSlot;
			default:
				return null;
			}
		}
	}

	public InventoryGridUI outputInventoryGridUI
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return outputInventoryUI.gridComponent;
		}
	}

	public InventoryGridUI inputInventoryGridUI
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return inputInventoryUI.gridComponent;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Start()
	{
		base.Start();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MachineTypeEnum GetMachineEnumType()
	{
		return MachineTypeEnum.TransitDepot;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Init()
	{
		base.Init();
		for (int i = 0; i < unpackingSlots.Length; i++)
		{
			// packingSlots is indexed with unpackingSlots' length, so both arrays need the same
			// size; CreateView makes four of each.
			unpackingSlots[i].SetData(isVisible: false, 0, 0);
			packingSlots[i].SetData(isVisible: false, 0, 0);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Refresh(bool hardRefresh = false)
	{
		if (!scopeInst.Exists())
		{
			Close();
			return;
		}
		// The per-frame call from ProcessInput skips this block, so rebinding the inventories and
		// renaming happen only on an explicit hard refresh.
		if (hardRefresh)
		{
			playerInventoryUI.Init(Player.instance);
			inputInventoryUI.SetInventory(in scopeInst.GetInputInventory(), scopeInst.selfRef, 0);
			outputInventoryUI.SetInventory(in scopeInst.GetOutputInventory(), scopeInst.selfRef, 1);
			machineTypeText.text = scopeInst.myDef.displayName;
			SetPlayerName(scopeInst);
		}
		// The status indicator follows whether the depot has a pair; the name field stays editable
		// only while inventory interaction is allowed.
		status.SetActive(scopeInst.hasPair);
		nameInputField.Input.interactable = canInteractWithInventories;
		controllerButtonPrompts.Matches(base.eventTracker, invertOrder: false, updateContent: true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetPlayerName(TransitDepotInstance inst)
	{
		// The name field is given the current player-set name, and each submitted value is written
		// back through SetDepotName.
		nameInputField.Init(canInteractWithInventories, inst.playerSetName, delegate(string val)
		{
			SetDepotName(val);
		});
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshButtonPrompts()
	{
		// Prompts are hidden while the hologlobe is in any state other than 0 or a UI object (such
		// as the name field) holds event-system selection.
		if (Hologlobe.instance.currentState != 0 || EventSystem.current.currentSelectedGameObject != null)
		{
			Techtonica.UI.ButtonPrompts.instance.HideButtonPrompts();
		}
		else
		{
			controllerButtonPrompts.Matches(base.eventTracker, invertOrder: false, updateContent: true);
			Techtonica.UI.ButtonPrompts.instance.SwapTo(base.eventTracker, controllerButtonPrompts);
			Techtonica.UI.ButtonPrompts.instance.DisplayButtonPrompts();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SoftRefresh()
	{
		// An invalid access reference is first redirected to this depot itself. That path ends in
		// a hard refresh rather than the steps below.
		if (!accessedDepotRef.IsValid())
		{
			SwapDepotFocus(scopeInst.selfRef);
			return;
		}
		if (!scopeInst.Exists())
		{
			Close();
			return;
		}
		machineNumberText.text = $"#{scopeInst.idx}";
		RefreshButtonPrompts();
		inputInventoryUI.controllable = canInteractWithInventories;
		// The next-station prompts are shown only when inventory interaction is allowed; after a
		// hard refresh this array holds the two grab/drop prompts.
		for (int i = 0; i < nextStationBPs.Length; i++)
		{
			nextStationBPs[i].SetActive(canInteractWithInventories);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void HardRefresh()
	{
		if (!scopeInst.Exists())
		{
			Close();
			return;
		}
		machineTypeText.text = scopeInst.myDef.displayName;
		SetPlayerName(scopeInst);
		_isMenuSwap = true;
		playerInventoryUI.Init(Player.instance);
		inputInventoryUI.SetInventory(in scopeInst.GetInputInventory(), scopeInst.selfRef, 0);
		outputInventoryUI.SetInventory(in scopeInst.GetOutputInventory(), scopeInst.selfRef, 1);
		_isMenuSwap = false;
		// The arriving row shows the closest incoming batch, or is cleared when that index is -1
		// or out of range.
		SetOrClearBatchLoadSlots(scopeInst, scopeInst.closestIncomingBatchIndex, ref arrivingSlots);
		TransitBatchInstance[] batches = scopeInst.myBatches;
		TransitBatchInstance value = default;
		if (batches.Length != 0)
		{
			// The unpacking batch is the first active batch with no valid target depot. If none is
			// found, value stays default and the row is cleared.
			foreach (TransitBatchInstance item in batches)
			{
				if (item.isActive && !item.targetDepot.IsValid())
				{
					value = item;
					break;
				}
			}
		}
		if (value.isActive)
		{
			// Only the first unpacking slot is filled, with the type and count of that batch's
			// first load entry.
			unpackingSlots[0].SetData(isVisible: true, value.currentLoad[0].typeId, value.currentLoad[0].count);
		}
		else
		{
			ClearSlots(ref unpackingSlots);
		}
		if (scopeInst.packingBatch.isActive)
		{
			SetOrClearBatchLoadSlots(scopeInst, ref scopeInst.packingBatch, ref packingSlots);
		}
		else
		{
			ClearSlots(ref packingSlots);
		}
		status.SetActive(scopeInst.hasPair);
		// Replaces the prompt array so later SoftRefresh calls toggle exactly these two prompts.
		nextStationBPs = new GameObject[2] { grabDropStackBP.gameObject, grabDrop1BP.gameObject };
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Open(in MachineInstanceRef<TransitDepotInstance> newMachine, in GenericMachineInstanceRef accessMachine)
	{
		// The base path records newMachine as the access reference; it is then replaced with the
		// given machine and input control is worked out again from it.
		Open(in newMachine);
		accessedDepotRef = accessMachine;
		inputInventoryUI.controllable = canInteractWithInventories;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Open(in MachineInstanceRef<TransitDepotInstance> newMachine)
	{
		// An already open menu is closed first, so its close handling runs before the new depot is
		// bound.
		if (_isOpen)
		{
			Close();
		}
		base.Open(in newMachine);
		accessedDepotRef = newMachine;
		playerInventoryUI.Init(Player.instance);
		inputInventoryUI.SetInventory(in scopeInst.GetInputInventory(), scopeInst.selfRef, 0);
		outputInventoryUI.SetInventory(in scopeInst.GetOutputInventory(), scopeInst.selfRef, 1);
		inputInventoryUI.selectionIndex = 0;
		inputInventoryUI.controllable = canInteractWithInventories;
		outputInventoryUI.selectionIndex = 0;
		// The output panel never takes control, while input control follows
		// canInteractWithInventories.
		outputInventoryUI.controllable = false;
		playerInventoryUI.selectionIndex = 0;
		// Each Open adds another listener that refreshes the mouse-and-keyboard prompts when the
		// player panel's selection changes.
		playerInventoryUI.onSelected.AddListener(delegate
		{
			mkbButtonPrompts.UpdatePrompts();
		});
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnClose(bool closeCarouselUI = true)
	{
		base.OnClose(closeCarouselUI);
		Techtonica.UI.ButtonPrompts.instance.HideButtonPrompts();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetOrClearBatchLoadSlots(in TransitDepotInstance inst, int batchIndex, ref TransitSystemResourceSlotUI[] slots, int numRemaining = -1, int numProcessed = 0)
	{
		// -1 and indices past the end of the depot's batches both clear the row instead of reading
		// a batch.
		if (batchIndex != -1 && inst.myBatches.Length > batchIndex)
		{
			SetOrClearBatchLoadSlots(inst, ref inst.myBatches[batchIndex], ref slots, numRemaining, numProcessed);
		}
		else
		{
			ClearSlots(ref slots);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearSlots(ref TransitSystemResourceSlotUI[] slots)
	{
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].SetData(isVisible: false, 0, 0);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetOrClearBatchLoadSlots(in TransitDepotInstance inst, ref TransitBatchInstance batch, ref TransitSystemResourceSlotUI[] slots, int numRemaining = -1, int numProcessed = 0)
	{
		if (batch.isActive)
		{
			int num = 0;
			while (num < slots.Length)
			{
				// Slots past the batch's load entries get type 0. Every slot is made visible while
				// the batch is active.
				int loadType = ((num < batch.currentLoad.Length) ? batch.currentLoad[num].typeId : 0);
				// The third value is numProcessed while capacity is below maxCapacity, else the
				// depot's base maximum. The fourth is numRemaining minus numProcessed when
				// cableIndex is 0 or more, else the base maximum. With the defaults, these give 0
				// and -1.
				slots[num].SetData(isVisible: true, loadType, (batch.capacity < batch.maxCapacity) ? numProcessed : inst.baseMaxCapacity, (batch.cableIndex >= 0) ? (numRemaining - numProcessed) : inst.baseMaxCapacity);
				num++;
			}
		}
		else
		{
			ClearSlots(ref slots);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetSelectedSlotText()
	{
		// A null selected slot, from an index outside -1..1, clears the info line.
		if (selectedSlot == null)
		{
			selectedInfoText.text = "";
		}
		else
		{
			selectedInfoText.text = selectedSlot.GetFacilitatorInfoText();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessInput()
	{
		Refresh();
		// Only the sort action is read, so currentButtonPressed becomes Sort or None on each call.
		currentButtonPressed = InputHandler.instance.input.GetButtonDown(RewiredConsts.Action.Sort_Inventory) ? ECommand.Sort : ECommand.None;
		ProcessButtons();
		ProcessJoystick();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ProcessJoystick()
	{
		SetSelectedSlotText();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ProcessButtons()
	{
		switch (currentButtonPressed)
		{
		// Both sort commands act on the player's inventory, each with a different vanilla display
		// name.
		case ECommand.SortChestItems:
			playerInventoryUI.SetAndExecuteSortCommand(GameDefines.GetVanillaDisplayName(273));
			break;
		case ECommand.Sort:
			playerInventoryUI.SetAndExecuteSortCommand(GameDefines.GetVanillaDisplayName(272));
			break;
		}
		// Stack moves run on button release; CancelAction uses the alternate stack behaviour.
		switch (currentButtonRelease)
		{
		case ECommand.SimpleAction:
			_inputController.HandleStackButton(isAlt: false);
			break;
		case ECommand.CancelAction:
			_inputController.HandleStackButton(isAlt: true);
			break;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SwapDepotFocus(in MachineInstanceRef<TransitDepotInstance> newDepotFocus)
	{
		// Control is taken from both depot panels and close handling runs before the reference
		// changes, then everything is rebuilt and every panel loses focus.
		inputInventoryUI.controllable = false;
		outputInventoryUI.controllable = false;
		mkbButtonPrompts.UpdatePrompts();
		RunOnClose();
		accessedDepotRef = newDepotFocus;
		HardRefresh();
		inputInventoryUI.onLostFocus();
		outputInventoryUI.onLostFocus();
		playerInventoryUI.onLostFocus();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetDepotName(string setName)
	{
		if (scopeInst.Exists())
		{
			// Writing through a ref to scopeInst changes the stored depot instance itself rather
			// than a local copy.
			ref TransitDepotInstance transitDepotInstance = ref scopeInst;
			transitDepotInstance.playerSetName = setName;
		}
	}

	/// <summary>The depot menu's view that the game scene held: its input and output inventories (the depot's 4 slots each), the player's, the unpacking, packing and arriving slots, texts, status, name field and prompts.</summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static TransitDepotUI CreateView(Transform parent)
	{
		var menu = CreateMenuView<TransitDepotUI>(parent);
		T Part<T>(string name) where T : Component => CreatePart<T>(name, menu.transform);
		// Builds four slots for a row. The pips group and both masks share the slot's one
		// CanvasGroup, and the slot also gets a highlight image.
		TransitSystemResourceSlotUI[] Slots(string name) => Enumerable.Range(0, 4).Select(i =>
		{
			var slot = Part<TransitSystemResourceSlotUI>(name + i);
			slot.resourceIcons = new();
			slot.pips = new();
			slot.pipsGroup = slot.regularMask = slot.reddedOutMassk = slot.gameObject.AddComponent<CanvasGroup>();
			slot.fullHighlightImg = slot.gameObject.AddComponent<UnityEngine.UI.Image>();
			return slot;
		}).ToArray();
		// Input and output each get four slots, while the player panel is created with 0.
		menu.inputInventoryUI = InventoryUI.CreateView(menu.transform, "Input", 4);
		menu.outputInventoryUI = InventoryUI.CreateView(menu.transform, "Output", 4);
		menu.playerInventoryUI = InventoryUI.CreateView(menu.transform, "Player", 0);
		menu.unpackingSlots = Slots("Unpacking");
		menu.packingSlots = Slots("Packing");
		menu.arrivingSlots = Slots("Arriving");
		menu.machineTypeText = Part<TextMeshProUGUI>("MachineType");
		menu.machineNumberText = Part<TextMeshProUGUI>("MachineNumber");
		menu.selectedInfoText = Part<TextMeshProUGUI>("SelectedInfo");
		menu.status = Part<ActiveStatus>("Status");
		menu.nameInputField = Part<NameInputField>("Name");
		// The input field and the character-limit canvas group sit on the name field's own object,
		// and the limit text gets a child part.
		menu.nameInputField.inputField = menu.nameInputField.gameObject.AddComponent<TMP_InputField>();
		menu.nameInputField.characterLimitCG = menu.nameInputField.gameObject.AddComponent<CanvasGroup>();
		menu.nameInputField.characterLimitText = Part<TextMeshProUGUI>("CharacterLimit");
		menu.controllerButtonPrompts = Part<ControllerInventoryButtonPrompts>("ControllerButtonPrompts");
		menu.mkbButtonPrompts = Part<MKBInventoryButtonPrompts>("MKBButtonPrompts");
		menu.grabDropStackBP = Part<ButtonPromptUI>("GrabDropStack");
		menu.grabDrop1BP = Part<ButtonPromptUI>("GrabDrop1");
		return menu;
	}
}
