/*
 * Scene marker component that carries two integers, prodTerminalTier and spawnIndex, and has no
 * logic of its own.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class PlayerSpawnLocation : MonoBehaviour
{
	public int prodTerminalTier;

	public int spawnIndex;
}
