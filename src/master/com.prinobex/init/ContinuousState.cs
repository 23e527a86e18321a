/*
 * A lazily created shared object that holds the power state.
 */
using System;

[Serializable]
public class ContinuousState {
	private static ContinuousState _instance;

	public static ContinuousState instance => _instance ??= new ContinuousState();

	public PowerState powerState = new PowerState();
}
