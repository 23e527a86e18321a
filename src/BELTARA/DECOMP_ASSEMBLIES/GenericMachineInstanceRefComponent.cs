/*
 * Component that stores a machine instance reference on a game object.
 */
using UnityEngine;

public class GenericMachineInstanceRefComponent : MonoBehaviour
{
	public GenericMachineInstanceRef instanceRef;
}
