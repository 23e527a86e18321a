/*
 * Singleton that logs alert actions. It is created on first access or registered by Awake, where a
 * later scene instance replaces an earlier one.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class AlertManager : MonoBehaviour
{
	public enum AlertAction
	{
		UnlockedResearchTier
	}

	public enum AlertType
	{
		TierUnlocked
	}

	public static AlertManager _instance;

	public static AlertManager instance
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("AlertManager").AddComponent<AlertManager>();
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
	public void RpcExecuteAlertAction(AlertAction action, Int2 data)
	{
		// data.y is read as an AlertType and data.x is logged beside it, so (3, 0) logs
		// "UnlockedResearchTier: TierUnlocked 3".
		Debug.Log($"{action}: {(AlertType)data.y} {data.x}");
	}
}
