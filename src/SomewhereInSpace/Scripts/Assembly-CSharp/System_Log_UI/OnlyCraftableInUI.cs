/*
 * Shows which crafting machines can make a recipe and can briefly flash the panel. Only the
 * machine images whose sprite name equals the recipe's craftingMethod enum name are enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class OnlyCraftableInUI : MonoBehaviour
{
    [SerializeField] public CanvasGroup canvasGroup;
    [SerializeField] public List<Image> validMachines;

    public ResourceInfo curResOutput;
    public SchematicsRecipeData curRecipe;

    public void SetTargetResource(ResourceInfo newResOutput, SchematicsRecipeData recipe, bool showing)
    {
        curResOutput = newResOutput;

        SetRecipe(recipe, showing);
    }

    public void SetRecipe(SchematicsRecipeData recipe,bool showing = false)
    {
        curRecipe = recipe;

        for (int i = 0; i < validMachines.Count; i++)
        {
            // The match is by plain string equality, so a sprite is shown only if its asset name
            // is spelled exactly like the enum value.
            validMachines[i].gameObject.SetActive(curRecipe.craftingMethod.ToString() == validMachines[i].sprite.name);
        }

        if(showing)
        {
            // The panel fades in over 0.2 s, then after a 2 s delay fades out over 0.4 s. Ignoring
            // time scale keeps both tweens running while timeScale is 0.
            LeanTween.alphaCanvas(canvasGroup, 1f, 0.2f).setIgnoreTimeScale(true);
            LeanTween.alphaCanvas(canvasGroup, 0f, 0.4f).setDelay(2f).setIgnoreTimeScale(true);

        }

    }
}
