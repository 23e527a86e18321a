/*
 * Shows one ingredient as an image and a text, set from a ResourceInfo and a quantity.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class IngredientInfoUI : MonoBehaviour
{
    [SerializeField] public Image image;
    [SerializeField] public TextMeshProUGUI text;

    public void Set(ResourceInfo info, int quantity)
    {
        
    }
}
