/*
 * Exposes a blocked-tier overlay's RectTransform read-only and shows or hides its unlock message
 * through canvas alpha.
 */
using UnityEngine;

public class TechTreeBlockedTierUI : MonoBehaviour
{
    public RectTransform xfm => _xfm;
    
    [SerializeField] public RectTransform _xfm;
    
    [SerializeField] public CanvasGroup unlockMessageCG;

    public void ToggleUnlockMessage( bool on )
    {
        unlockMessageCG.alpha = on ? 1 : 0;
    }
}
