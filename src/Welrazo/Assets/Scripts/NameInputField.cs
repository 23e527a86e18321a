/*
 * Wraps a TextMeshPro input field used for a name. It caps the typed length at characterLimit and
 * shows a "count/limit" readout that is visible only while the text is non-empty. Init sets
 * editability and the text and replaces the end-edit handler, while Update tracks whether the
 * event system currently has this object selected.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NameInputField : MonoBehaviour
{
    [SerializeField] public TMP_InputField inputField;

    [SerializeField] public CanvasGroup characterLimitCG;
    [SerializeField] public TextMeshProUGUI characterLimitText;

    [SerializeField] public int characterLimit;

    public string Name
    {
        get => inputField.text;
        set => inputField.text = value;
    }

    public TMP_InputField Input
    {
        get => inputField;
    }

    public bool wasFocused = false;

    public void Start()
    {
        inputField.onValueChanged.AddListener(ValueChangedCallback);
        // onValidateInput runs for each typed character, and returning '\0' rejects that
        // character.
        inputField.onValidateInput = ValidateInputCallback;

        // Called once so the readout matches whatever text the field starts with.
        ValueChangedCallback(Name);
    }

    public void Update()
    {
        if (!wasFocused && EventSystem.current.currentSelectedGameObject == gameObject)
        {
            wasFocused = true;
        }
        else if (wasFocused && EventSystem.current.currentSelectedGameObject != gameObject)
        {
            wasFocused = false;
        }
    }

    public void Init(bool canEdit, string name, UnityEngine.Events.UnityAction<string> onEndEdit)
    {
        inputField.interactable = canEdit;
        Name = name;
        // Clearing before adding keeps only the latest handler when Init is called repeatedly.
        inputField.onEndEdit.RemoveAllListeners();
        inputField.onEndEdit.AddListener(onEndEdit);
    }

    public void ResetFocus()
    {
        wasFocused = false;
    }

    public void ValueChangedCallback(string newString)
    {
        UpdateCharacterLimit();
    }

    public char ValidateInputCallback(string text, int charIndex, char addedChar)
    {
        // Blocks a character only when the length equals the limit exactly; for example, with a
        // limit of 12, the 13th character is refused.
        if (text.Length == characterLimit)
            return '\0';
        else
            return addedChar;
    }

    public void UpdateCharacterLimit()
    {
        characterLimitCG.alpha = (inputField.text.Length > 0) ? 1 : 0;
        characterLimitText.text = string.Format("{0}/{1}", Name.Length, characterLimit);
    }
}
