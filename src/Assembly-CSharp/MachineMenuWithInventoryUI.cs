using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;

public abstract class MachineMenuWithInventoryUI<T> : UIMenu where T : struct, IMachineInstance<T>
{
	[SerializeField]
	public TextMeshProUGUI machineTypeText;

	[SerializeField]
	public TextMeshProUGUI machineNumberText;

	[SerializeField]
	public CanvasGroup panelGroup;

	public MachineInstanceRef<T> _inventoryRef;

	public bool _isOpen;

	public int controllingInventoryIndex;

	public ECommand currentButtonPressed;

	public ECommand currentButtonRelease;

	public ref T scopeInst
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ref _inventoryRef.Get();
		}
	}

	public abstract MachineTypeEnum GetMachineEnumType();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void Init()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void Open(in MachineInstanceRef<T> newMachine)
	{
		_inventoryRef = newMachine;
		_isOpen = true;
		Init();
		TransitionIn();
		OnOpen();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RunOnClose()
	{
		OnClose(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Close()
	{
		if (!_isOpen)
		{
			return;
		}
		_isOpen = false;
		RunOnClose();
		TransitionOut(true);
	}
}
