/*
 * Property attribute holding a curve's time and value bounds and a display color.
 */
using UnityEngine;

public class FPD_FixedCurveWindowAttribute : PropertyAttribute
{
	public float StartTime;

	public float EndTime;

	public float StartValue;

	public float EndValue;

	public Color Color;
}
