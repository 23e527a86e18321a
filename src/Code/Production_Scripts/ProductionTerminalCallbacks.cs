/*
 * Connects a scene object to the production terminal instance named by its ProdTerminalConfig's
 * primary reference. Init runs in Start and retries on every Update until MachineManager resolves
 * the id, then hands the reference to each MainReceiver. After that, Update watches
 * interactionState and toggles object groups when it changes. Interact marks the terminal
 * discovered and offers it to every UI menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProductionTerminalCallbacks : MonoBehaviour, IInteractable
{
	public GenericMachineInstanceRef myMachineRef { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return instRef.AsGeneric(); } }

	public string interactButtonPromptOverride { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return prodTerminalConfig != null ? prodTerminalConfig.displayName : null; } }

	public bool interactable { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return _hasInit && instRef.IsValid(); } }

	public bool showHudPrompt { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { return interactable; } }

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Interact()
	{
		if (!interactable)
		{
			return;
		}
		// Discovery runs first; MarkAsDiscovered itself returns early on later interactions.
		instRef.Get().MarkAsDiscovered();
		foreach (UIMenu menu in UIMenuManager.menus)
		{
			menu.TryOpen(myMachineRef);
		}
	}

	public ProdTerminalConfig prodTerminalConfig;

	[SerializeField]
	public List<ProductionTerminalCallbacks.GameObjectArray> unlockLevelToggleObjects;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Start()
	{
		// -1 matches no state, so the first valid Update always applies the toggles.
		_prevUpgradeLevel = -1;
		Init();
	}

	public bool _hasInit;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Update()
	{
		if (!_hasInit)
		{
			Init();
			return;
		}
		if (!instRef.IsValid())
		{
			return;
		}
		// A copy of the instance, refreshed each frame for reading.
		cachedInstance = instRef.Get();
		int upgradeLevel = cachedInstance.interactionState;
		if (upgradeLevel == _prevUpgradeLevel)
		{
			return;
		}
		_prevUpgradeLevel = upgradeLevel;
		for (int i = 0; unlockLevelToggleObjects != null && i < unlockLevelToggleObjects.Count; i++)
		{
			GameObject[] group = unlockLevelToggleObjects[i].group;
			for (int j = 0; group != null && j < group.Length; j++)
			{
				if (group[j] != null)
				{
					// Group i is shown only when interactionState equals i: group 0 while
					// undiscovered and group 1 at the first discovered state, with every other
					// group hidden.
					group[j].SetActive(i == upgradeLevel);
				}
			}
		}
	}

	public MachineInstanceRef<ProductionTerminalInstance> instRef;
	public ProductionTerminalInstance cachedInstance;
	public int _prevUpgradeLevel;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Init()
	{
		uint terminalId = ProductionTerminalInstance.GetProductionTerminalByConfig(prodTerminalConfig);
		// Leaves _hasInit false on any failure, so Update retries next frame.
		if (terminalId == 0 || MachineManager.instance == null || !MachineManager.instance.GetRefFromId(terminalId, out instRef))
		{
			return;
		}
		_hasInit = true;
		cachedInstance = instRef.Get();
		for (int i = 0; receivers != null && i < receivers.Count; i++)
		{
			receivers[i]._myMachineRef = instRef.AsGeneric();
		}
	}

	[SerializeField]
	public List<MainReceiver> receivers;

	[Serializable]
	public class GameObjectArray
	{
		public GameObject[] group;
	}
}
