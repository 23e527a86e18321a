using UnityEngine;
using UnityEngine.UI;
using TMPro;

public abstract class InspectorItem : MonoBehaviour
{
    // How big should the inspector be when only this visible?
    // Each derived script should expose this, and be responsible for changing it
    [SerializeField] public CanvasGroup _canvasGroup;
    public CanvasGroup canvasGroup => _canvasGroup;
    /// <summary>
    /// Visibility is driven only through the group's alpha, so the default of 0 hides the item
    /// while its GameObject stays active.
    /// </summary>
    public virtual void SetAlpha(float amt = 0f)
    {
        canvasGroup.alpha = amt;
    }
    public abstract Vector2 inspectorSize { get; }
}
