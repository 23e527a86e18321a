/*
 * Runs the smelter's inventory menu. Open binds the input, fuel and output inventories of the
 * opened smelter to their InventoryUI panels and refreshes once; ProcessInput then runs each
 * frame, calling Refresh, handling sort, stack and take-all buttons, and updating the info text
 * for the selected slot. Init lays out empty slots and grayed-out placeholders from the smelter
 * definition's input and output counts. SmelterFilter decides which resources the slots accept.
 * Many calls close the menu as soon as the smelter no longer exists. CreateView builds the same
 * parts in code.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TMPro;
using Techtonica;
using Techtonica.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class SmelterUI : MachineMenuWithInventoryUI<SmelterInstance>
{
	/// <summary>
	/// Set in Awake, so it points at the most recently awakened smelter menu.
	/// </summary>
	public static SmelterUI instance;

	public void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Matches controllingInventoryIndex: -1 is the player's inventory and 0 to 2 are the machine
	/// panels. NONE is returned for any other index.
	/// </summary>
	public enum SmelterInventoryIndices
	{
		NONE = -2,
		Player = -1,
		Output = 0,
		Input = 1,
		Fuel = 2
	}

	public InventoryUI inputInventoryUI;

	public InventoryUI fuelInventoryUI;

	public InventoryUI outputInventoryUI;

	public InventoryUI playerInventoryUI;

	[Space(10f)]
	[SerializeField]
	public TextMeshProUGUI progressPercentText;

	[SerializeField]
	public UITransformFiller progressBarFill;

	[Space(10f)]
	[SerializeField]
	public TextMeshProUGUI fuelLeftPercentText;

	[SerializeField]
	public UITransformFiller fuelLeftBarFill;

	[Space(10f)]
	[SerializeField]
	public TextMeshProUGUI selectedInfoText;

	[Space(10f)]
	[SerializeField]
	public TextMeshProUGUI producingText;

	[Space(10f)]
	[SerializeField]
	public CanvasGroup fuelMask;

	[Space(10f)]
	[SerializeField]
	public GrayedOutInventoryItem fuelGrayedOut;

	[SerializeField]
	public List<GrayedOutInventoryItem> inputGrayedOut;

	[SerializeField]
	public GrayedOutInventoryItem outputGrayedOut;

	[Header("Button Prompts")]
	[SerializeField]
	public ControllerInventoryButtonPrompts controllerButtonPrompts;

	[SerializeField]
	public MKBInventoryButtonPrompts mkbButtonPrompts;

	public List<int> _cachedSingleEntryList;

	/// <summary>
	/// Maps the base class's integer index to the enum. Anything outside -1..2 becomes NONE, which
	/// the two properties below turn into an empty stack or a null slot.
	/// </summary>
	public SmelterInventoryIndices currentInventoryIndex
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			switch (controllingInventoryIndex)
			{
			case -1:
				return SmelterInventoryIndices.Player;
			case 0:
				return SmelterInventoryIndices.Output;
			case 1:
				return SmelterInventoryIndices.Input;
			case 2:
				return SmelterInventoryIndices.Fuel;
			default:
				return SmelterInventoryIndices.NONE;
			}
		}
	}

	public ResourceStack selectedStack
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			switch (currentInventoryIndex)
			{
			case SmelterInventoryIndices.Player:
				return playerInventoryUI.selectedStack;
			case SmelterInventoryIndices.Output:
				return outputInventoryUI.selectedStack;
			case SmelterInventoryIndices.Input:
				return inputInventoryUI.selectedStack;
			case SmelterInventoryIndices.Fuel:
				return fuelInventoryUI.selectedStack;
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
			switch (currentInventoryIndex)
			{
			case SmelterInventoryIndices.Player:
				return playerInventoryUI.selectedSlot;
			case SmelterInventoryIndices.Output:
				return outputInventoryUI.selectedSlot;
			case SmelterInventoryIndices.Input:
				return inputInventoryUI.selectedSlot;
			case SmelterInventoryIndices.Fuel:
				return fuelInventoryUI.selectedSlot;
			default:
				return null;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MachineTypeEnum GetMachineEnumType()
	{
		return MachineTypeEnum.Smelter;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateProgressBars()
	{
		// Without power both bars and texts read zero rather than the stored progress. With power,
		// a progress of 0.4567 prints as "45.7%".
		if (scopeInst.hasPower)
		{
			progressBarFill.normalizedScale = scopeInst.currentProgress;
			progressPercentText.text = $"{scopeInst.currentProgress * 100f:0.0}%";
			fuelLeftBarFill.normalizedScale = scopeInst.currentFuelProgress;
			fuelLeftPercentText.text = $"{scopeInst.currentFuelProgress * 100f:0.0}%";
		}
		else
		{
			progressBarFill.normalizedScale = 0f;
			progressPercentText.text = "0.0%";
			fuelLeftBarFill.normalizedScale = 0f;
			fuelLeftPercentText.text = "0.0%";
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ProcessJoystick()
	{
		// Clears the info line when the smelter is gone or nothing is selected, so the stale text
		// of a previous slot is not left on screen.
		if (scopeInst.Exists() && selectedSlot != null)
		{
			selectedInfoText.text = selectedSlot.GetFacilitatorInfoText();
		}
		else
		{
			selectedInfoText.text = "";
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ProcessButtonPresses()
	{
		switch (currentButtonPressed)
		{
		// Both sort commands act on the player's panel, each passing a different vanilla display
		// name as the sort command.
		case ECommand.SortChestItems:
			playerInventoryUI.SetAndExecuteSortCommand(GameDefines.GetVanillaDisplayName(273));
			break;
		case ECommand.Sort:
			playerInventoryUI.SetAndExecuteSortCommand(GameDefines.GetVanillaDisplayName(272));
			break;
		}
		// Stack handling runs on button release, not press. CancelAction takes the alternate stack
		// behaviour.
		switch (currentButtonRelease)
		{
		case ECommand.SimpleAction:
			_inputController.HandleStackButton(isAlt: false);
			break;
		case ECommand.CancelAction:
			_inputController.HandleStackButton(isAlt: true);
			break;
		}
		if (InputHandler.instance.InventoryTakeAll)
		{
			// Take-all is sent to the server as a network action naming only this smelter's
			// instance id. Both panels are refreshed right away afterwards.
			GeneralSimManager.instance.SendMessageToServerFromClient(new TakeAllAction { actionType = NetworkAction.NetworkActionType.TakeAll, info = new TakeAllInfo { machineIDs = new[] { _inventoryRef.instanceId } } });
			playerInventoryUI.Refresh();
			Refresh();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Init()
	{
		// The base Init runs first, so the machine definition in scopeInst is available to the
		// slot loops below.
		base.Init();
		int num = 0;
		for (int i = 0; i < scopeInst.myDef.outputCount; i++)
		{
			outputInventoryUI.slots[num].SetupEmpty(null);
			num++;
		}
		for (int j = 0; j < outputInventoryUI.slots.Count - scopeInst.myDef.outputCount - scopeInst.myDef.inputCount; j++)
		{
			outputInventoryUI.slots[num].SetupEmpty(null);
			num++;
		}
		num = 0;
		// Each real input slot also gets its grayed-out placeholder showing the resource info of
		// the matching stack in the smelter's input inventory.
		for (int k = 0; k < scopeInst.myDef.inputCount; k++)
		{
			inputInventoryUI.slots[num].SetupEmpty(null);
			inputGrayedOut[num].Set(true, scopeInst.GetInputInventory().myStacks[k].info);
			num++;
		}
		for (int l = 0; l < inputInventoryUI.slots.Count - scopeInst.myDef.inputCount; l++)
		{
			inputInventoryUI.slots[num].SetupEmpty(null);
			num++;
		}
		fuelInventoryUI.slots[0].SetupEmpty(null);
		// The fuel slot has a single placeholder, taken from the first stack of the fuel
		// inventory.
		fuelGrayedOut.Set(true, scopeInst.GetFuelInventory().myStacks[0].info);
		playerInventoryUI.Init(Player.instance);
		// Every panel starts with its first slot selected.
		outputInventoryUI.selectionIndex = 0;
		inputInventoryUI.selectionIndex = 0;
		fuelInventoryUI.selectionIndex = 0;
		playerInventoryUI.selectionIndex = 0;
		selectedInfoText.text = "";
		// Holds a single zero entry.
		_cachedSingleEntryList = new List<int>();
		_cachedSingleEntryList.Add(0);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Open(in MachineInstanceRef<SmelterInstance> smelter)
	{
		base.Open(in smelter);
		// The three machine panels are bound with indices 0, 1 and 2 for input, fuel and output,
		// and each shares the menu's inventory reference.
		inputInventoryUI.SetInventory(in scopeInst.GetInputInventory(), _inventoryRef, 0);
		fuelInventoryUI.SetInventory(in scopeInst.GetFuelInventory(), _inventoryRef, 1);
		outputInventoryUI.SetInventory(in scopeInst.GetOutputInventory(), _inventoryRef, 2);
		SoftRefresh();
		// The fuel panel takes focus first and the player's panel gives it up. SoftRefresh, just
		// above, may already have changed fuel's controllable flag and is overridden here.
		fuelInventoryUI.controllable = true;
		fuelInventoryUI.onGainedFocus();
		playerInventoryUI.controllable = false;
		playerInventoryUI.onLostFocus();
		// Forced closed so it does not stay open over the smelter menu.
		Hologlobe.instance.CloseHologlobe(force: true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Refresh(bool hardRefresh = false)
	{
		if (scopeInst.Exists())
		{
			machineTypeText.text = Get(scopeInst.myDef.GetInstanceType());
			// A hard refresh also rewrites the recipe info text on the first input slot and the
			// fuel slot; the per-frame call from ProcessInput skips this.
			if (hardRefresh)
			{
				GameDefines.SetRecipeInfoText(inputInventoryUI.slots[0], scopeInst.myDef);
				GameDefines.SetRecipeInfoText(fuelInventoryUI.slots[0], scopeInst.GetFuelInventory().myStacks[0].info);
			}
			List<int> selectedItemIds = GameDefines.GetSelectedItemIds(scopeInst.GetInputInventory().myStacks);
			int num = 0;
			int num2 = 0;
			while (num2 < inputInventoryUI.slots.Count)
			{
				// Slots beyond the definition's input count are always reset to empty with the
				// smelter filter. Real slots are set to their selected item only on a hard
				// refresh; on a soft refresh, occupied ones are reset to empty.
				if (num2 >= scopeInst.myDef.inputCount)
				{
					num++;
					inputInventoryUI.slots[num2].SetupEmpty(SmelterFilter);
				}
				else if (hardRefresh)
				{
					inputInventoryUI.slots[num2].SetupSingle(selectedItemIds[num2], SmelterFilter);
				}
				else if (inputInventoryUI.slots[num2].IsEmpty())
				{
					num++;
				}
				else
				{
					inputInventoryUI.slots[num2].SetupEmpty(SmelterFilter);
				}
				num2++;
			}
			for (int i = 0; i < scopeInst.myDef.inputCount; i++)
			{
				// Each real input slot's placeholder shows the icon and name of the item the input
				// inventory reports as selected for it.
				GrayedOutInventoryItem grayedOutInventoryItem = inputGrayedOut[i];
				GameDefines.ResourceData resourceInfo = GameDefines.GetResourceInfo(selectedItemIds[i]);
				grayedOutInventoryItem.slot.icon.sprite = resourceInfo.icon;
				grayedOutInventoryItem.slot.SetSimple(resourceInfo.displayName);
			}
			List<int> selectedItemIds2 = GameDefines.GetSelectedItemIds(scopeInst.GetOutputInventory().myStacks);
			int num3 = 0;
			int num4 = 0;
			while (num4 < outputInventoryUI.slots.Count)
			{
				if (num4 >= scopeInst.myDef.outputCount)
				{
					num3++;
					outputInventoryUI.slots[num4].SetupEmpty(SmelterFilter);
				}
				else if (hardRefresh)
				{
					outputInventoryUI.slots[num4].SetupSingle(selectedItemIds2[num4], SmelterFilter);
				}
				else if (outputInventoryUI.slots[num4].IsEmpty())
				{
					num3++;
				}
				else
				{
					outputInventoryUI.slots[num4].SetupEmpty(SmelterFilter);
				}
				num4++;
			}
			// The single output placeholder is rewritten on each pass, so with several outputs it
			// ends up showing the last one.
			for (int j = 0; j < scopeInst.myDef.outputCount; j++)
			{
				GameDefines.ResourceData resourceInfo2 = GameDefines.GetResourceInfo(selectedItemIds2[j]);
				outputGrayedOut.slot.icon.sprite = resourceInfo2.icon;
				outputGrayedOut.slot.SetSimple(resourceInfo2.displayName);
			}
			// After the layout passes, the actual stacks from the machine's inventories are copied
			// into the slots, input and output slot by slot, then the single fuel slot.
			for (int k = 0; k < scopeInst.GetInputInventory().numSlots; k++)
			{
				inputInventoryUI.slots[k].SetSlot(scopeInst.GetInputInventory().myStacks[k]);
			}
			for (int l = 0; l < scopeInst.GetOutputInventory().numSlots; l++)
			{
				outputInventoryUI.slots[l].SetSlot(scopeInst.GetOutputInventory().myStacks[l]);
			}
			fuelInventoryUI.slots[0].SetSlot(scopeInst.GetFuelInventory().myStacks[0]);
		}
		else
		{
			Close();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool SmelterFilter(int resId)
	{
		// Accepts a resource when it matches input stack 0 or a non-empty fuel stack. Otherwise it
		// is accepted only if no other input slot holds it. With inputs [A, B] and empty fuel, A
		// passes, B is refused and an unseen C passes.
		bool num = scopeInst.GetInputInventory().myStacks[0].id == resId;
		bool flag = !scopeInst.GetFuelInventory().myStacks[0].isEmpty && scopeInst.GetFuelInventory().myStacks[0].id == resId;
		bool flag2 = false;
		for (int i = 1; i < scopeInst.myDef.inputCount; i++)
		{
			if (scopeInst.GetInputInventory().myStacks[i].id == resId)
			{
				flag2 = true;
			}
		}
		if (!num && !flag)
		{
			return !flag2;
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessInput()
	{
		Refresh();
		// Only the sort action is read here, so currentButtonPressed becomes either Sort or None
		// on each call.
		currentButtonPressed = InputHandler.instance.input.GetButtonDown(RewiredConsts.Action.Sort_Inventory) ? ECommand.Sort : ECommand.None;
		ProcessButtonPresses();
		ProcessJoystick();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SoftRefresh()
	{
		// Works on the instance fetched through selfRef and closes the menu if it can no longer be
		// resolved.
		if (scopeInst.selfRef.TryGet(out var inst))
		{
			machineNumberText.text = $"#{inst.idx}";
			GameDefines.SetRecipeInfoText(inputInventoryUI.slots[0], inst.myDef);
			GameDefines.SetRecipeInfoText(fuelInventoryUI.slots[0], inst.GetFuelInventory().myStacks[0].info);
			GameDefines.ResourceData resourceInfo = GameDefines.GetResourceInfo(inst.GetFuelInventory().myStacks[0].id);
			fuelInventoryUI.slots[0].icon.sprite = resourceInfo.icon;
			fuelInventoryUI.slots[0].SetSimple(resourceInfo.displayName);
			// The fuel slot is usable only when the smelter can produce and its definition uses
			// fuel. Otherwise the mask covers it fully and the fuel panel stops taking control.
			bool num = inst.CanMachineProduceResources() && inst.myDef.usesFuel;
			fuelMask.alpha = ((!num) ? 1f : 0f);
			fuelInventoryUI.controllable = num;
			// Prompts are hidden while the hologlobe is in any state other than 0 or while a UI
			// object holds event-system selection. Otherwise the controller prompts are matched,
			// swapped in and shown.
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
		else
		{
			Close();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnOpen()
	{
		Techtonica.UI.ButtonPrompts.instance.SwapTo(base.eventTracker, controllerButtonPrompts);
		Techtonica.UI.ButtonPrompts.instance.DisplayButtonPrompts();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnClose(bool closeCarouselUI = true)
	{
		base.OnClose(closeCarouselUI);
		Techtonica.UI.ButtonPrompts.instance.HideButtonPrompts();
	}

	/// <summary>The smelter menu's view that the game scene held: its inventories' slots (9 each, the player's as many as the player's inventory), texts, bars and grayed-out items.</summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static SmelterUI CreateView(Transform parent)
	{
		var menu = CreateMenuView<SmelterUI>(parent);
		menu.inputInventoryUI = InventoryUI.CreateView(menu.transform, "Input", 9);
		menu.outputInventoryUI = InventoryUI.CreateView(menu.transform, "Output", 9);
		menu.fuelInventoryUI = InventoryUI.CreateView(menu.transform, "Fuel", 1);
		menu.playerInventoryUI = InventoryUI.CreateView(menu.transform, "Player", 0);
		TextMeshProUGUI Text(string name) => CreatePart<TextMeshProUGUI>(name, menu.transform);
		menu.machineTypeText = Text("MachineType");
		menu.machineNumberText = Text("MachineNumber");
		menu.progressPercentText = Text("Progress");
		menu.fuelLeftPercentText = Text("FuelLeft");
		menu.selectedInfoText = Text("SelectedInfo");
		menu.producingText = Text("Producing");
		// The progress filler sits on the menu's own object, while the fuel bar gets its own child
		// object.
		menu.progressBarFill = menu.gameObject.AddComponent<UITransformFiller>();
		menu.fuelLeftBarFill = new GameObject("FuelLeftBar").AddComponent<UITransformFiller>();
		menu.fuelLeftBarFill.transform.SetParent(menu.transform);
		menu.fuelMask = new GameObject("FuelMask").AddComponent<CanvasGroup>();
		menu.fuelMask.transform.SetParent(menu.transform);
		menu.fuelGrayedOut = new GrayedOutInventoryItem { slot = InventoryResourceSlotUI.CreateView(menu.transform, "FuelGrayedOut") };
		menu.outputGrayedOut = new GrayedOutInventoryItem { slot = InventoryResourceSlotUI.CreateView(menu.transform, "OutputGrayedOut") };
		menu.controllerButtonPrompts = new GameObject("ControllerButtonPrompts").AddComponent<ControllerInventoryButtonPrompts>();
		menu.controllerButtonPrompts.transform.SetParent(menu.transform);
		menu.mkbButtonPrompts = new GameObject("MKBButtonPrompts").AddComponent<MKBInventoryButtonPrompts>();
		menu.mkbButtonPrompts.transform.SetParent(menu.transform);
		// One grayed-out placeholder per input slot, matching the nine input slots created above,
		// since Init and Refresh index this list by input slot.
		for (int i = 0; i < 9; i++) menu.inputGrayedOut.Add(new GrayedOutInventoryItem { slot = InventoryResourceSlotUI.CreateView(menu.transform, "InputGrayedOut" + i) });
		return menu;
	}
}
