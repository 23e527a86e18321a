/*
 * Singleton holding a nullImage sprite; main creates one on a new GameObject when none is
 * registered, and Awake registers the scene instance.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class UiMapping : MonoBehaviour
{
	public static UiMapping _main;

	public Sprite nullImage = new Sprite();

	public static UiMapping main
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_main == null)
			{
				_main = new GameObject("UiMapping").AddComponent<UiMapping>();
			}
			return _main;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		_main = this;
	}
}
