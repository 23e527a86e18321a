/*
 * Component tagging an object with a localization type, static, dynamic or none, plus free-text
 * notes.
 */
using NaughtyAttributes;
using UnityEngine;

public class GDriveLocsObjectSetup : MonoBehaviour
{
	public GDriveLocsObjectSetup.LocsType localizationType;

	[ResizableTextArea]
	public string notes;

	public enum LocsType
	{
		Static,
		Dynamic,
		None
	}
}
