/*
 * Singleton that records UI refresh requests as a flag. It is created on first access or
 * registered by Awake.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class MachineUIManager : MonoBehaviour
{
	public static MachineUIManager _instance;

	public bool refreshRequested;

	public GameObject teleporterUsedSound;

	public static MachineUIManager instance
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("MachineUIManager").AddComponent<MachineUIManager>();
			}
			return _instance;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		_instance = this;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RequestRefresh()
	{
		// Repeated requests before the flag is read collapse into one; nothing here clears it.
		refreshRequested = true;
	}
}
