using UnityEngine;

/// <summary>
/// Contract for objects that expose a transform plus durability that can be read and written.
/// </summary>
public interface IDurabilityMachine
{
	Transform transform { get; }

	float GetDurability();

	void SetDurability(float value);
}
