/*
 * Menu page singleton with an extra static OnHoldPage slot; Awake registers the scene instance and
 * main creates one when none is registered.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class PlanterPage : BaseRecipeFitler
{
	public static PlanterPage _main;

	public static PlanterPage OnHoldPage;

	public static PlanterPage main
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_main == null)
			{
				_main = new GameObject("PlanterPage").AddComponent<PlanterPage>();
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
