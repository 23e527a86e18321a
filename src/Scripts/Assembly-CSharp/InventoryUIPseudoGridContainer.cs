/*
 * Static slots for the active material button, mapping RectTransform and picker element.
 */
using UnityEngine;

public class InventoryUIPseudoGridContainer : MonoBehaviour
{
	public static BasePseudoButton materialInfoActive;

	public static RectTransform uiPageMappingInfoActive;

	public static PickerSceneListDataElement activeElement;
}
