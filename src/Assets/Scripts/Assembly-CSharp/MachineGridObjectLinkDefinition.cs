/*
 * Component exposing a jagged GameObject array; Unity does not serialize jagged arrays.
 */
using UnityEngine;

public class MachineGridObjectLinkDefinition : MonoBehaviour
{
	public GameObject[][] myObjsRow1;
}
