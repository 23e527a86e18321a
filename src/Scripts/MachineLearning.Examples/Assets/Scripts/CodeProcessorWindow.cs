/*
 * Runs a small text-code entry window. Start connects the input field's submit event to OnSubmit,
 * so nothing reacts to a submission before Start has run. Submitting hides the entry panel, shows
 * the open-window button again and checks the entered text.
 */
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;

public class CodeProcessorWindow : MonoBehaviour
{
    /// <summary>
    /// Preference key that is written when the "meow" code is entered.
    /// </summary>
    public const string MEOWMEOWTIME = "meowmeowtime";

    [SerializeField] TMP_InputField codeInput;
    [Space(10)]
    [SerializeField] CanvasGroup codeInputCG;
    [SerializeField] CanvasGroup openWindowButtonCG;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        codeInput.onSubmit.AddListener((text) => {
            OnSubmit();
        });

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandleCodeSubmission(string input)
    {
        // Matching ignores case and surrounding whitespace, so " MEOW " also matches; any other
        // text has no effect.
        var role = input.ToLower().Trim();
        if (role == "meow")
        {
            Debug.Log("Meow meow meow meow");
            // Stored as "1" under the player save context from Constants.
            PlayerPrefsGeneralized.SetString(CodeProcessorWindow.MEOWMEOWTIME, "1", Constants.PLAYER_SAVE_CONTEXT_STRING);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetCodeEntryWindow(bool enabled)
    {
        // The code panel and the open button are shown as opposites, by alpha only.
        codeInputCG.alpha = enabled ? 1f : 0f;
        openWindowButtonCG.alpha = enabled ? 0f : 1f;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSubmit()
    {
        SetCodeEntryWindow(false);
        HandleCodeSubmission(codeInput.text);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
    }
}
