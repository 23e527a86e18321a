/*
 * One hotkey button. It holds its assigned resource in _setResource, which NaughtyAttributes shows
 * read-only in the inspector, along with an image and texts for the resource's name and quantity,
 * and a canvas group and fill for its selected look.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HotkeyButtonUI : MonoBehaviour
{
    [NaughtyAttributes.ReadOnlyAttribute]
    [SerializeField] public ResourceInfo _setResource;

    [SerializeField] public Image setResourceImage;
    [SerializeField] public TextMeshProUGUI setResourceText;
    [SerializeField] public TextMeshProUGUI setResourceQuantity;
    [Space(10)]
    [SerializeField] public CanvasGroup buttonGroup;
    [SerializeField] public Image buttonSelectedFill;

    public ResourceInfo setResource { get { return _setResource; } }

    public void Highlight()
    {
       
    }

    public void Unhighlight()
    {
        
    }

    public void Set(ResourceInfo info)
    {
        
    }

    public void Refresh()
    {
        
    }
}
