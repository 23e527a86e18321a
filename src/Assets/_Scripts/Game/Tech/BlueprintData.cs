/*
 * Asset pairing an unlock with the text asset holding its blueprint.
 */
using UnityEngine;

public class BlueprintData : UniqueIdScriptableObject
{
	public Unlock unlock;
	public TextAsset bp;
}
