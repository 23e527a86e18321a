/*
 * Shows and hides the quit confirmation by setting all three CanvasGroup properties together, so a
 * hidden popup is invisible and takes no clicks. _isOpen tracks which of the two calls ran last.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmQuitPopup : MonoBehaviour {
    [SerializeField]
    public CanvasGroup myCanvasGroup;

    [SerializeField]
    public TextMeshProUGUI quitMessage;

    [SerializeField]
    [Space(10f)]
    public AudioSource uiFXSource;

    public bool _isOpen;

    public void Open() {
        _isOpen = true;
        myCanvasGroup.alpha = 1f;
        myCanvasGroup.interactable = true;
        myCanvasGroup.blocksRaycasts = true;
    }

    public void Hide() {
        _isOpen = false;
        myCanvasGroup.alpha = 0f;
        myCanvasGroup.interactable = false;
        myCanvasGroup.blocksRaycasts = false;
    }
}
