/*
 * Runs the thresher's inventory menu. Open binds the thresher's input and output inventories to
 * two grid panels, and ProcessInput then runs each frame: it refreshes the input grid's slot
 * setup, handles sort and stack buttons, and updates the info line for the selected input cell.
 * Init labels the input cells reserved for outputs, and ThresherFilter restricts input cells to
 * the resource already being processed. The menu closes once the thresher no longer exists.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TMPro;
using Techtonica;
using Techtonica.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class ThresherUI : MachineMenuWithInventoryUI<ThresherInstance>
{
	/// <summary>
	/// Values follow on from NONE, so Player is -1, Output 0 and Input 1, which matches the indices
	/// passed to SetInventory in Open.
	/// </summary>
	public enum ThresherInventoryIndices
	{
		NONE = -2,
		Player,
		Output,
		Input
	}

	public InventoryUI playerInventoryUI;

	public InventoryGridUI inputInventoryUI;

	public InventoryGridUI outputInventoryUI;

	[Space(10f)]
	[SerializeField]
	public UITransformFiller progressBarFill;

	[Space(10f)]
	[SerializeField]
	public TextMeshProUGUI selectedInfoText;

	[Space(10f)]
	[SerializeField]
	public TextMeshProUGUI producingText;

	[Header("Button Prompts")]
	[SerializeField]
	public ControllerInventoryButtonPrompts controllerButtonPrompts;

	[SerializeField]
	public MKBInventoryButtonPrompts mkbInventoryButtonPrompts;

	/// <summary>
	/// Looks only at the input grid, whichever inventory has control; a selection index of -1 means
	/// nothing is selected and gives an empty stack.
	/// </summary>
	public ResourceStack selectedStack
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (inputInventoryUI.selectionIndex == -1)
			{
				return ResourceStack.EMPTY;
			}
			return inputInventoryUI.inventory[inputInventoryUI.selectionIndex].itemStack;
		}
	}

	/// <summary>
	/// Same rule as selectedStack: -1 gives null, which ProcessJoystick treats as nothing selected.
	/// </summary>
	public InventoryResourceSlotUI selectedSlot
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (inputInventoryUI.selectionIndex == -1)
			{
				return null;
			}
			return inputInventoryUI.inventory[inputInventoryUI.selectionIndex];
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MachineTypeEnum GetMachineEnumType()
	{
		return MachineTypeEnum.Thresher;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessInput()
	{
		Refresh();
		// Only the sort action is read, so currentButtonPressed becomes Sort or None on each call.
		currentButtonPressed = InputHandler.instance.input.GetButtonDown(RewiredConsts.Action.Sort_Inventory) ? ECommand.Sort : ECommand.None;
		ProcessButtonPresses();
		ProcessJoystick();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SoftRefresh()
	{
		// The slot number comes from the instance resolved through selfRef, and the menu closes if
		// it cannot be resolved.
		if (scopeInst.selfRef.TryGet(out var inst))
		{
			machineNumberText.text = $"#{inst.idx}";
			// Prompts are hidden while the hologlobe is in any state other than 0 or a UI object
			// holds event-system selection.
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
	public override void OnClose(bool closeCarouselUI = true)
	{
		base.OnClose(closeCarouselUI);
		Techtonica.UI.ButtonPrompts.instance.HideButtonPrompts();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnOpen()
	{
		Techtonica.UI.ButtonPrompts.instance.SwapTo(base.eventTracker, controllerButtonPrompts);
		Techtonica.UI.ButtonPrompts.instance.DisplayButtonPrompts();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ProcessButtonPresses()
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
	public void ProcessJoystick()
	{
		// The info line is cleared when the thresher is gone or no input cell is selected.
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
	public override void Init()
	{
		// The first outputCount cells of the input grid get the "Hood" caption with the iron
		// resource's icon. Every later cell gets an empty caption and no icon.
		GameDefines.ResourceData resourceInfo = GameDefines.GetResourceInfo(GameDefines.GetItemId(ResourceInfo.Iron));
		for (int i = 0; i < scopeInst.myDef.outputCount; i++)
		{
			inputInventoryUI.inventory[i].SetupEmptyWithText("Hood", resourceInfo.icon, null);
		}
		for (int j = scopeInst.myDef.outputCount; j < inputInventoryUI.inventory.Length; j++)
		{
			inputInventoryUI.inventory[j].SetupEmptyWithText("", null, null);
		}
		playerInventoryUI.Init(Player.instance);
		// Both panels start with their first cell selected.
		inputInventoryUI.selectionIndex = 0;
		playerInventoryUI.selectionIndex = 0;
		selectedInfoText.text = "";
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Open(in MachineInstanceRef<ThresherInstance> thresher)
	{
		base.Open(in thresher);
		// Input is bound as inventory 1 and output as 0, both under the menu's inventory
		// reference.
		inputInventoryUI.SetInventory(ref scopeInst.GetInputInventory(), _inventoryRef, 1);
		outputInventoryUI.SetInventory(ref scopeInst.GetOutputInventory(), _inventoryRef, 0);
		SoftRefresh();
		// The input grid and player panel both start without control or focus.
		inputInventoryUI.controllable = false;
		inputInventoryUI.onLostFocus();
		playerInventoryUI.controllable = false;
		playerInventoryUI.onLostFocus();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Refresh(bool hardRefresh = false)
	{
		if (scopeInst.Exists())
		{
			machineTypeText.text = Get(scopeInst.myDef.GetInstanceType());
			List<int> selectedItemIds = GameDefines.GetSelectedItemIds(scopeInst.GetInputInventory().myStacks);
			int num = 0;
			int num2 = 0;
			// Cells from 9 minus outputCount onward are always reset empty with the filter; with
			// an outputCount of 2 that is cells 7 and 8. Earlier cells take their selected item on
			// a hard refresh; otherwise occupied cells are reset empty.
			while (num2 < inputInventoryUI.inventory.Length)
			{
				if (num2 >= 9 - scopeInst.myDef.outputCount)
				{
					num++;
					inputInventoryUI.inventory[num2].SetupEmpty(ThresherFilter);
				}
				else if (hardRefresh)
				{
					inputInventoryUI.inventory[num2].SetupSingle(selectedItemIds[num2], ThresherFilter);
				}
				else if (inputInventoryUI.inventory[num2].IsEmpty())
				{
					num++;
				}
				else
				{
					inputInventoryUI.inventory[num2].SetupEmpty(ThresherFilter);
				}
				num2++;
			}
		}
		else
		{
			Close();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool ThresherFilter(int resId)
	{
		// An empty input inventory accepts any resource. Once something is loaded, only the
		// resource in stack 0 is accepted.
		if (!scopeInst.GetInputInventory().IsEmpty())
		{
			return scopeInst.GetInputInventory().myStacks[0].id == resId;
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateProgressBars()
	{
		// Without power the bar shows zero rather than the stored progress.
		if (scopeInst.hasPower)
		{
			progressBarFill.normalizedScale = scopeInst.currentProgress;
		}
		else
		{
			progressBarFill.normalizedScale = 0f;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Set()
	{
		machineTypeText.text = Get(scopeInst.myDef.GetInstanceType());
	}

	/// <summary>The thresher menu's view that the game scene held: its input grid (9 slots), its output grid, the player's inventory, texts and bar.</summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ThresherUI CreateView(Transform parent)
	{
		var menu = CreateMenuView<ThresherUI>(parent);
		T Part<T>(string name) where T : Component => CreatePart<T>(name, menu.transform);
		// The thresher keeps only the grid components of the input (9 cells) and output (4 cells)
		// panels.
		menu.inputInventoryUI = InventoryUI.CreateView(menu.transform, "Input", 9).gridComponent;
		menu.outputInventoryUI = InventoryUI.CreateView(menu.transform, "Output", 4).gridComponent;
		menu.playerInventoryUI = InventoryUI.CreateView(menu.transform, "Player", 0);
		menu.machineTypeText = Part<TextMeshProUGUI>("MachineType");
		menu.machineNumberText = Part<TextMeshProUGUI>("MachineNumber");
		menu.selectedInfoText = Part<TextMeshProUGUI>("SelectedInfo");
		menu.producingText = Part<TextMeshProUGUI>("Producing");
		menu.progressBarFill = menu.gameObject.AddComponent<UITransformFiller>();
		menu.controllerButtonPrompts = Part<ControllerInventoryButtonPrompts>("ControllerButtonPrompts");
		menu.mkbInventoryButtonPrompts = Part<MKBInventoryButtonPrompts>("MKBButtonPrompts");
		return menu;
	}
}
