/*
 * Base component for the singleton menu pages, holding one RectTransform.
 */
using UnityEngine;

public class BaseRecipeFitler : MonoBehaviour
{
	public RectTransform unitedViewpoint;
}
