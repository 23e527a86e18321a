/*
 * Unity component that carries a single integer height for other code to read.
 */
using UnityEngine;

public class PolePivot : MonoBehaviour
{
	public int height;
}
