/*
 * Menu page singleton: Awake registers the scene instance, and main creates one on a new
 * GameObject when none is registered.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class SchematicsMenu : BaseRecipeFitler
{
	public static SchematicsMenu _main;

	public static SchematicsMenu main
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_main == null)
			{
				_main = new GameObject("SchematicsMenu").AddComponent<SchematicsMenu>();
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
