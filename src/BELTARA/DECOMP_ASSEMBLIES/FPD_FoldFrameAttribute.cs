/*
 * Property attribute holding a frame title, stored variable names and a folded flag.
 */
using UnityEngine;

public class FPD_FoldFrameAttribute : PropertyAttribute
{
	public string FrameTitle;

	public string[] VariablesToStore;

	public bool Folded;
}
