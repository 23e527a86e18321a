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
}
