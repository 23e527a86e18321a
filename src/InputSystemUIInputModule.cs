using System.Collections;
using UnityEngine;

public static class InputSystemUIInputModule
{
	public static bool navigationEnabled;

	public static IEnumerator EnableNavigation()
	{
		navigationEnabled = false;
		yield return new WaitForEndOfFrame();
		navigationEnabled = true;
	}
}
