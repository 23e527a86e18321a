/*
 * Empty field-only PropertyAttribute, a marker for custom inspector drawing.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class EditInPrefabModeOnlyAttribute : PropertyAttribute
{
}
