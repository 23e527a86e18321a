/*
 * Cable-specific machine list adding a static zero matrix, temporary flags and two connection
 * indices.
 */
using System.Collections.Generic;
using UnityEngine;

public class HighVoltageCableMachineList : MachineInstanceList<HighVoltageCableInstance, HighVoltageCableDefinition>
{
	public static readonly Matrix4x4 ZERO_MATRIX;
	public System.Collections.Generic.List<int> _tempCollUpdateFlags;
	public int startConnIndex;
	public int endConnIndex;
}
