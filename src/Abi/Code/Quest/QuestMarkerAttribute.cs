/*
 * Empty marker attribute for Unity serialized fields, carrying no data.
 */
using UnityEngine;

public class QuestMarkerAttribute : PropertyAttribute
{
}
