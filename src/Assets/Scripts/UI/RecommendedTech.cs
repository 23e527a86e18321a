/*
 * Shows a recommendation for an Unlock. Set shows the panel and then hides it again unless the
 * unlock yields exactly one recipe whose tier matches the highest discovered tier. For a match, it
 * derives page numbers from the recipe's category and logs them.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RecommendedTech : MonoBehaviour
{
    [SerializeField] public UnityEngine.UI.Image unlockSprite;
    [SerializeField] public TextMeshProUGUI unlockName;
    [SerializeField] public TextMeshProUGUI unlockCategory;

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void Set( Unlock u)
    {
        this.gameObject.SetActive(true);
        // The rounded value of craftTierRequired*2 minus the max discovered tier index must be 0;
        // for example, a craftTierRequired of 2 passes only when the index is 4. A null unlock is
        // hidden.
        if(u != null && 
            u.GetUnlockState().unlockedRecipes.Count == 1 &&
                !(Mathf.Round((u.GetUnlockState().unlockedRecipes[0].craftTierRequired * 2) - TechTreeState.instance.GetMaxDiscoveredTier().ToIndex()) != 0))
        {
            // Example with category 7: (7+5)/6 floors to recipe page 2, and (7+5)/15 floors to
            // inventory page 0, so buttonsPressed is 12 - (12 + 0) = 0.
            int recipePageNum = (int)(Mathf.Floor(((float)u.GetUnlockState().unlockedRecipes[0].category + 5)/6));
            int inventoryPageNum = (int)(Mathf.Floor(((float)u.GetUnlockState().unlockedRecipes[0].category + 5)/15));

            int buttonsPressed = ( u.GetUnlockState().unlockedRecipes[0].category + 5 ) - (6*recipePageNum + 15*inventoryPageNum);

            Debug.LogWarning( "| buttons pressed: " + buttonsPressed +  " | Inventory Page:" + inventoryPageNum + " | Recipe Page: " + recipePageNum);
        }
        else
        {
            Hide();
        }
    }
}
