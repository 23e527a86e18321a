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
        if(u != null && 
            u.type == Unlock.TechTreeUnlockType.Schematic && 
            Unlock.GetSchematicUnlockCount(u) == 1 &&
                !(Mathf.Round((Unlock.GetFirstSchematic(u).unlockLevel * 2) - SkillTree.GetLevel(Unlock.GetFirstSchematic(u).skillRequired)) != 0))
        {
            int recipePageNum = (int)(Mathf.Floor(((float)Unlock.GetFirstSchematic(u).filter + 5)/6));
            int inventoryPageNum = (int)(Mathf.Floor(((float)Unlock.GetFirstSchematic(u).filter + 5)/15));

            int buttonsPressed = ( Unlock.GetFirstSchematic(u).filter + 5 ) - (6*recipePageNum + 15*inventoryPageNum);

            Debug.LogWarning( "| buttons pressed: " + buttonsPressed +  " | Inventory Page:" + inventoryPageNum + " | Recipe Page: " + recipePageNum);
        }
        else
        {
            Hide();
        }
    }
}
