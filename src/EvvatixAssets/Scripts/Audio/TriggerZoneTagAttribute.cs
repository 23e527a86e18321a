/*
 * Empty field-only PropertyAttribute marker that an inspector drawer can target.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class TriggerZoneTagAttribute : PropertyAttribute
{
}
