/*
 * Singleton that keeps one UQuestData; GetCachedSaveData creates it on first request and returns
 * that same object afterwards, unless the field is replaced.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class UquestManager : MonoBehaviour
{
	public static UquestManager _main;

	public UQuestData _cachedSaveData;

	public static UquestManager main
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_main == null)
			{
				_main = new GameObject("UquestManager").AddComponent<UquestManager>();
			}
			return _main;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		_main = this;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public UQuestData GetCachedSaveData()
	{
		if (_cachedSaveData == null)
		{
			_cachedSaveData = new UQuestData();
		}
		return _cachedSaveData;
	}
}
