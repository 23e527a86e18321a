using System;
using System.Collections.Generic;
using UnityEngine;

public class ProductionTerminalCallbacks : MonoBehaviour, IInteractable
{
	public GenericMachineInstanceRef myMachineRef { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { throw null; } }

	public string interactButtonPromptOverride { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { throw null; } }

	public bool interactable { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { throw null; } }

	public bool showHudPrompt { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { throw null; } }

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Interact()
	{
		throw null;
	}

	public ProdTerminalConfig prodTerminalConfig;

	[SerializeField]
	public List<ProductionTerminalCallbacks.GameObjectArray> unlockLevelToggleObjects;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Start()
	{
		throw null;
	}

	public bool _hasInit;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Update()
	{
		throw null;
	}

	public MachineInstanceRef<ProductionTerminalInstance> instRef;
	public ProductionTerminalInstance cachedInstance;
	public int _prevUpgradeLevel;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Init()
	{
		throw null;
	}

	[SerializeField]
	public List<MainReceiver> receivers;

	[Serializable]
	public class GameObjectArray
	{
		public GameObject[] group;

		public GameObject this[int index] { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get { throw null; } }
	}
}
