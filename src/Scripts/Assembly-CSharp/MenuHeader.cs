/*
 * Component carrying a single integer version field.
 */
using UnityEngine;

public class MenuHeader : MonoBehaviour
{
	public int version;
}
