/*
 * Lists every active teleporter pad as scrollable rows and lets the player pick one to travel to.
 * Open gathers the pads, sorts them by hex distance from the pad in use, preselects the nearest
 * one more than 20 units away and rebuilds the rows. ProcessInput then runs each frame: it
 * teleports on one button, closes on several others, or hands stick movement to ProcessJoystick
 * and Scroll. selectedIndex links the highlighted row, the scrollbar position and the teleport
 * target, so it has to stay inside teleporterEntries.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class TeleporterUI : UIMenu
{
	public static TeleporterUI instance;

	public void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// One snapshot per pad, taken when the list is rebuilt: its reference, centre cell and biome.
	/// </summary>
	public class TeleporterLocationDisplayData
	{
		public MachineInstanceRef<TeleporterPadInstance> teleporterRef;

		public Vector3Int loc;

		public BiomeDefinition biome;
	}

	[SerializeField]
	public TextMeshProUGUI statusText;

	[SerializeField]
	public CanvasGroup teleporterListCG;

	[SerializeField]
	public RectTransform teleporterListParent;

	[SerializeField]
	public RectTransform scrollbarContentBounds;

	[SerializeField]
	public RectTransform scrollbarViewportBounds;

	[SerializeField]
	public Scrollbar scrollbar;

	[SerializeField]
	public float scrollSpeed;

	[Space(10f)]
	[SerializeField]
	public TeleporterOptionUI teleporterOptionPrefab;

	public List<TeleporterOptionUI> teleporterEntries;

	public MachineInstanceRef<TeleporterPadInstance> currentTeleporter;

	public int selectedIndex;

	/// <summary>
	/// Joystick repeat state: whether the stick is held, when the last step fired, and whether the
	/// shorter repeat delay applies.
	/// </summary>
	public bool joystickPushed;

	public float joystickStartTime;

	public bool joystickUseShortWait;

	/// <summary>
	/// Pads in the order shown, and the order selectedIndex counts in.
	/// </summary>
	public List<MachineInstanceRef<TeleporterPadInstance>> lastActiveList;

	public List<TeleporterLocationDisplayData> cachedTeleportData;

	public bool inputButtonPressed;

	public bool inputButtonRelease;

	public bool inputControllerTeleport;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessInput()
	{
		// Teleports to the highlighted row's pad when Rewired action 35 is pressed or
		// inputButtonPressed is set. This does nothing when the list is empty.
		if (ReInput.players.GetPlayer(0).GetButtonDown(35) || inputButtonPressed)
		{
			if (lastActiveList.Count > 0)
			{
				MachineInstanceRef<TeleporterPadInstance> t = teleporterEntries[selectedIndex].GetComponent<TeleporterOptionCatcher>().teleporterRef;
				// The destination is the catcher's terminus moved by half a unit on each axis.
				Vector3 teleporterPosn = teleporterEntries[selectedIndex].GetComponent<TeleporterOptionCatcher>().terminus + new Vector3(0.5f, 0.5f, 0.5f);
				TeleportTo(t, teleporterPosn);
			}
		}
		else if (inputControllerTeleport || ReInput.players.GetPlayer(0).GetButtonDown(21) || ReInput.players.GetPlayer(0).GetButtonDown(RewiredConsts.Action.Interact) || inputButtonRelease)
		{
			Close();
		}
		else
		{
			ProcessJoystick();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshTeleportersList()
	{
		// The snapshot pass runs first, so each row built below reads its data from the cache,
		// with index k matching lastActiveList.
		cachedTeleportData = new List<TeleporterLocationDisplayData>(lastActiveList.Count);
		for (int i = 0; i < lastActiveList.Count; i++)
		{
			MachineInstanceRef<TeleporterPadInstance> teleporterRef = lastActiveList[i];
			teleporterRef.TryGet(out var inst);
			cachedTeleportData.Add(new TeleporterLocationDisplayData
			{
				teleporterRef = teleporterRef,
				loc = new Vector3Int(inst.mCenter.x, inst.mCenter.y, inst.mCenter.z),
				biome = BiomeManager.GetBiomeData(inst.mCenter)
			});
		}
		// All old row objects are destroyed before new ones are made, so a rebuild never leaves
		// duplicate rows.
		for (int j = 0; j < teleporterEntries.Count; j++)
		{
			Object.Destroy(teleporterEntries[j].gameObject);
		}
		teleporterEntries.Clear();
		for (int k = 0; k < lastActiveList.Count; k++)
		{
			TeleporterLocationDisplayData teleporterLocationDisplayData = cachedTeleportData[k];
			TeleporterOptionUI teleporterOptionUI = Object.Instantiate(teleporterOptionPrefab, teleporterListParent, worldPositionStays: true);
			// Each row shows the pad's world position. Its catcher also gets the menu, the pad
			// reference, the snapshot cell and the row index, which is where ProcessInput reads
			// its teleport target.
			teleporterOptionUI.Set(teleporterLocationDisplayData.biome, teleporterLocationDisplayData.teleporterRef.transform.position, k == selectedIndex);
			teleporterOptionUI.selectedCG.alpha = ((k == selectedIndex) ? 1f : 0f);
			teleporterOptionUI.GetComponent<TeleporterOptionCatcher>().SetTeleporterReference(this, teleporterLocationDisplayData.teleporterRef, teleporterLocationDisplayData.loc, k);
			teleporterEntries.Add(teleporterOptionUI);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SoftRefresh()
	{
		statusText.text = $"{lastActiveList.Count} strong signals deemed stable for long range transit";
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void TryOpen(GenericMachineInstanceRef machineRef)
	{
		if (machineRef.typeIndex == MachineTypeEnum.TeleporterPad)
		{
			Open(machineRef.Cast<TeleporterPadInstance>());
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Open(MachineInstanceRef<TeleporterPadInstance> t)
	{
		Hologlobe.instance.CloseHologlobe(force: true);
		currentTeleporter = t;
		teleporterListCG.alpha = 0f;
		// The layout is rebuilt first so the rect heights used next are current.
		LayoutRebuilder.ForceRebuildLayoutImmediate(scrollbarContentBounds);
		LayoutRebuilder.ForceRebuildLayoutImmediate(scrollbarViewportBounds);
		Vector3 localPosition = scrollbar.handleRect.localPosition;
		// Centres the handle by placing it at half the difference between content and viewport
		// heights, clamped to 0..8000. Content 600 high in a 400 viewport gives 100.
		localPosition.y = scrollbarContentBounds.rect.height / 2f - scrollbarViewportBounds.rect.height / 2f;
		localPosition.y = Mathf.Clamp(localPosition.y, 0f, 8000f);
		scrollbar.handleRect.localPosition = localPosition;
		scrollbar.value = 0.5f;
		teleporterListCG.alpha = 1f;
		lastActiveList = GameDefines.GetAllActiveTeleporters();
		// Sorts nearest first by hex distance from the current pad.
		lastActiveList.Sort((MachineInstanceRef<TeleporterPadInstance> a, MachineInstanceRef<TeleporterPadInstance> b) => Hex.Dist(a.index, currentTeleporter.index) - Hex.Dist(b.index, currentTeleporter.index));
		transform.localScale = Vector3.one;
		float num = 500000000f;
		selectedIndex = 0;
		for (int i = 0; i < lastActiveList.Count; i++)
		{
			float magnitude = (lastActiveList[i].transform.position - currentTeleporter.transform.position).magnitude;
			// Pads 20 units or closer, including the current one, are skipped. If none qualifies,
			// the selection stays on row 0.
			if (magnitude < num && magnitude > 20f)
			{
				selectedIndex = i;
				num = magnitude;
			}
		}
		RefreshTeleportersList();
		// Makes sure the preselected row is lit after the rebuild.
		teleporterEntries[selectedIndex].selectedCG.alpha = 1f;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Close()
	{
		// Scaling to zero and deactivating the object both hide the menu; it is also taken out of
		// the UI manager's active menus.
		transform.localScale = Vector3.zero;
		base.gameObject.SetActive(value: false);
		UIManager.instance.activeMenus.Remove(this);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void TeleportTo(MachineInstanceRef<TeleporterPadInstance> t, Vector3 teleporterPosn)
	{
		// The object held as teleporterUsedSound carries a TeleporterOptionUI, built by
		// CreateView. The selected row's icon, name, location and highlight are copied onto it
		// before the teleport is requested.
		TeleporterOptionUI component = MachineUIManager.instance.teleporterUsedSound.GetComponent<TeleporterOptionUI>();
		component.biomeIcon.sprite = teleporterEntries[selectedIndex].biomeIcon.sprite;
		component.biomeNameText.text = teleporterEntries[selectedIndex].biomeNameText.text;
		component.locationText.text = teleporterEntries[selectedIndex].locationText.text;
		component.selectedCG.alpha = teleporterEntries[selectedIndex].selectedCG.alpha;
		TeleporterSystem.Instance.RequestPlayerTeleport(t, teleporterPosn);
		Close();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ProcessJoystick()
	{
		float value = ReInput.players.GetPlayer(0).GetAxisRawTwoD(17, 18).y;
		// The first push past 0.5 on the vertical axis starts the hold timer with the long wait.
		if (Mathf.Abs(value) > 0.5f && !joystickPushed)
		{
			joystickPushed = true;
			joystickStartTime = Time.timeSinceLevelLoad;
			joystickUseShortWait = false;
		}
		// A step fires once the stick has been held 1.5 s; after that each step resets the timer
		// and switches to the 0.8 s wait.
		bool num = Mathf.Abs(value) > 0.5f && joystickPushed && Time.timeSinceLevelLoad >= (joystickUseShortWait ? (joystickStartTime + 0.8f) : (joystickStartTime + 1.5f));
		float num2 = value * scrollSpeed;
		float num3 = 0.1f - CameraManager.instance.buildCamera.Speed();
		if (num3 < 0f)
		{
			num2 *= num3;
		}
		if (num)
		{
			joystickStartTime = Time.timeSinceLevelLoad;
			joystickUseShortWait = true;
			// The sign of the scaled value picks the direction, and a zero value gives no
			// movement.
			int axis = 0;
			if (num2 > 0f)
			{
				axis = 1;
			}
			if (num2 < 0f)
			{
				axis = -1;
			}
			Scroll(axis);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Scroll(int axis)
	{
		if (teleporterEntries.Count == 0)
		{
			return;
		}
		teleporterEntries[selectedIndex].selectedCG.alpha = 0f;
		// Up (axis +1) moves toward row 0, and the index is clamped to the list.
		selectedIndex = Mathf.Clamp(selectedIndex - axis, 0, teleporterEntries.Count - 1);
		teleporterEntries[selectedIndex].selectedCG.alpha = 1f;
		// Maps the row to the scrollbar, with row 0 at the top (1). With five rows, row 1 gives 1
		// - 1/4 = 0.75; a single row gives 0.
		scrollbar.value = (teleporterEntries.Count > 1) ? (1f - (float)selectedIndex / (float)(teleporterEntries.Count - 1)) : 0f;
	}

	public static TeleporterUI CreateView(Transform parent)
	{
		var menu = CreateMenuView<TeleporterUI>(parent);
		// Builds a row with a catcher and the four display parts the row and TeleportTo rely on.
		TeleporterOptionUI Option(string name, Transform optionParent)
		{
			var option = CreatePart<TeleporterOptionUI>(name, optionParent);
			option.gameObject.AddComponent<TeleporterOptionCatcher>();
			option.biomeIcon = CreatePart<Image>("BiomeIcon", option.transform);
			option.biomeNameText = CreatePart<TextMeshProUGUI>("BiomeName", option.transform);
			option.locationText = CreatePart<TextMeshProUGUI>("Location", option.transform);
			option.selectedCG = CreatePart<CanvasGroup>("Selected", option.transform);
			return option;
		}
		menu.statusText = CreatePart<TextMeshProUGUI>("Status", menu.transform);
		menu.teleporterListCG = CreatePart<CanvasGroup>("TeleporterList", menu.transform);
		menu.scrollbarViewportBounds = CreatePart<RectTransform>("Viewport", menu.teleporterListCG.transform);
		// The content rect doubles as the parent for rows, so new rows grow the area that Open
		// measures for the scrollbar.
		menu.scrollbarContentBounds = menu.teleporterListParent = CreatePart<RectTransform>("Content", menu.scrollbarViewportBounds);
		menu.scrollbar = CreatePart<Scrollbar>("Scrollbar", menu.teleporterListCG.transform);
		menu.scrollbar.handleRect = CreatePart<RectTransform>("Handle", menu.scrollbar.transform);
		menu.teleporterOptionPrefab = Option("TeleporterOption", menu.transform);
		menu.teleporterEntries = new List<TeleporterOptionUI>();
		// A second, separate row is created under the parent and stored on the machine UI manager;
		// TeleportTo copies the chosen row's visuals onto it.
		MachineUIManager.instance.teleporterUsedSound = Option("TeleporterUsed", parent).gameObject;
		return menu;
	}
}
