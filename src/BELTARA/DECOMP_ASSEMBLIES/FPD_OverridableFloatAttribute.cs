/*
 * Property attribute naming a bool variable and a target variable, plus a label width.
 */
using UnityEngine;

public class FPD_OverridableFloatAttribute : PropertyAttribute
{
	public string BoolVarName;

	public string TargetVarName;

	public int LabelWidth;
}
