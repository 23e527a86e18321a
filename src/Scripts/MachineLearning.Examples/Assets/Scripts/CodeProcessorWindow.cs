using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;

public class CodeProcessorWindow : MonoBehaviour
{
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

        if (PlayerPrefsGeneralized.GetInt(Constants.FIRST_TIME_PLAYING_TAG
            , GameStateInit.CONTEXT_FIRST_LOAD, Constants.PLAYER_SAVE_CONTEXT_STRING) > 0)
        {
            SetCodeEntryWindow(false);
        }

        if (PlayerPrefsGeneralized.GetString(CodeProcessorWindow.MEOWMEOWTIME, "0"
            , Constants.PLAYER_SAVE_CONTEXT_STRING) == "1")
        {
            Singleton.Get<DLCDef>().MeowmeowContent.ExecuteEnableProcess(null);
            EchoGlitchManager.MeowMeowTimeIntoBodinaiseTime();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandleCodeSubmission(string input)
    {
        var role = input.ToLower().Trim();
        if (role == NameHash.i.cheatActivationFlag_m)
        {
            ((ModHandlerMenu)GameState.s.modHandlerMenu).SetAllDevMode(true);
        }
        else if (role == NameHash.i.cheatActivationFlag_u)
        {
            ((ModHandlerMenu)GameState.s.modHandlerMenu).SetAllDevMode(false);
        }
        else if (role == "meow")
        {
            Debug.Log("Meow meow meow meow");
            Singleton.Get<DLCDef>().MeowmeowContent.ExecuteEnableProcess(null);
            PlayerPrefsGeneralized.SetString(CodeProcessorWindow.MEOWMEOWTIME, "1", Constants.PLAYER_SAVE_CONTEXT_STRING);
            EchoGlitchManager.MeowMeowTimeIntoBodinaiseTime();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetCodeEntryWindow(bool enabled)
    {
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
        GameState gs = GameState.s;
        if (gs.carouselUI.isOpen == true || GameState.IndependentDelegatesUsed() > 0)
        {
            if (codeInput.isFocused == true)
            {
                IndependentCursorManager.RemoveTMPro(Player.instance.name, codeInput);
            }
        }
    }
}
