/*
 * A lazily created singleton holding an integer state. Closing it deactivates its GameObject
 * whatever the force argument is, and leaves currentState as it was.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class Hologlobe : MonoBehaviour
{
	public static Hologlobe _instance;

	public int currentState;

	public static Hologlobe instance
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// A destroyed instance compares equal to null here, so a fresh one is created.
			if (_instance == null)
			{
				_instance = new GameObject("Hologlobe").AddComponent<Hologlobe>();
			}
			return _instance;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CloseHologlobe(bool force = false)
	{
		gameObject.SetActive(false);
	}
}
