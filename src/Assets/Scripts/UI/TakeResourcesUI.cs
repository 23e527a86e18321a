/*
 * Every LateUpdate, sizes a mask to the total height of the shown resource slots and shows the
 * "more" indicator when some slot holds a resource but is not shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class TakeResourcesUI : MonoBehaviour
{
    [SerializeField]
    public CanvasGroup mask;
    [SerializeField]
    public List<InventoryResourceSlotUI> resourceSlots;
    [SerializeField]
    public GameObject moreText;
    
    public void LateUpdate()
    {
        float yPos = 0;
        bool showMoreText = false;

        for (int i = 0; i < resourceSlots.Count; i++)
        {
            resourceSlots[i].SetShow( resourceSlots[i].hasResourceSet );

            // showSlot is read back after SetShow; a slot with a resource whose showSlot is false
            // turns on showMoreText.
            if ( resourceSlots[i].showSlot )
            {
                // Only shown slots add height: three shown 40-high slots give 120. The mask's
                // sizeDelta width is set to 0.
                yPos += resourceSlots[i].GetComponent<RectTransform>().sizeDelta.y;
                continue;
            }
            
            if ( resourceSlots[i].hasResourceSet )
            {
                showMoreText = true;
            }
        }
        
        Vector2 maskSizeDelta = new Vector2( 0, yPos );
        mask.GetComponent<RectTransform>().sizeDelta = maskSizeDelta;
        
        moreText.SetActive(showMoreText);
    }
}
