/*
 * Property attribute holding one variable name for a foldable inspector field.
 */
using UnityEngine;

public class FPD_FoldableAttribute : PropertyAttribute
{
	public string FoldVariable;
}
