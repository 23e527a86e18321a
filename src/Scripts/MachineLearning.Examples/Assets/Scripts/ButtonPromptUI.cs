/*
 * Shows an on-screen button prompt made of button sprites, an optional resource icon and text
 * built through FastComplexString's "button_prompt_text" pattern. When the object is enabled,
 * UpdatePrompt runs its one-time setup. If a "default_ctrl_type" preference exists for
 * defaultCtrlTag, that setup asks EventBroker to run PrepareTextReplace 0.25 seconds later.
 * PrepareTextReplace chooses the source text, either overrideName or a StringPatternDefines
 * conversion, and writes the result into promptText. The Set, SetActive and SetInactive helpers
 * let other code drive the prompt directly.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using NaughtyAttributes;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ButtonPromptUI : MonoBehaviour
{
    /// <summary>
    /// Holds the Rewired action ids, axis ranges and map categories for the prompt's primary and
    /// secondary buttons. The inspector shows controllerActions only while
    /// useDifferentControllerActions is on.
    /// </summary>
    [System.Serializable]
    public class RewiredActionValues
    {
        [ActionIdProperty(typeof(RewiredConsts.Action))] 
        public int primaryRewiredAction;
        public AxisRange primaryAxisRange;
        [ActionIdProperty(typeof(RewiredConsts.Category))]
        public int primaryMapCategory;

        [Space(10)]
        [ActionIdProperty(typeof(RewiredConsts.Action))]
        public int secondaryRewiredAction;
        public AxisRange secondaryAxisRange;
        [ActionIdProperty(typeof(RewiredConsts.Category))]
        public int secondaryMapCategory;
    }

    [Header("Local Assigns")]
    public CanvasGroup canvasGroup;
    public Image primaryButtonImage;
    public Image secondaryButtonImage;
    public GameObject plusText;
    public TextMeshProUGUI promptText;
    public Image resourceImage;

    [Header("Value Assigns")]
    [Space(10)]
    public RewiredActionValues mkbActions;
    public bool useDifferentControllerActions;
    [ShowIf("useDifferentControllerActions")]
    public RewiredActionValues controllerActions;

    [Space(10)]
    public string overrideName;
    public bool performStringReplacement;
    public bool registered;

    public StringPatternDefines.FromTo conversion;
    public bool replaceStringPattern;
    public bool useValueAssigns;
    public string replacementText;

    public string defaultCtrlTag;
    public RectTransform _target;

    /// <summary>
    /// Makes UpdatePrompt schedule the delayed text setup at most once, even if the object is
    /// enabled many times. The field is public, so setting it back to false lets the setup be
    /// scheduled again.
    /// </summary>
    public bool hasInit = false;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnEnable()
    {
        UpdatePrompt();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnDisable()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdatePrompt()
    {
        if(hasInit == false)
        {
            hasInit = true;
            // The flag is set before this check. If no preference is stored for defaultCtrlTag,
            // nothing is ever scheduled and the prompt keeps whatever text it already had.
            if (PlayerPrefsGeneralized.HasKey("default_ctrl_type", defaultCtrlTag))
                EventBroker.CallDelayed(this, PrepareTextReplace, new List<Type>(), null, 0.25f);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PrepareTextReplace()// used for prompts that manage themselves 
    {
        registered = true;
        var originalText = overrideName;
        if (performStringReplacement)
        {
            // If the stored control type equals defaultCtrlTag, the tag itself is converted;
            // otherwise overrideName is converted.
            if (PlayerPrefsGeneralized.GetString("default_ctrl_type", defaultCtrlTag) == defaultCtrlTag)
                originalText = StringPatternDefines.GetResultForComplete(defaultCtrlTag, conversion);
            else
                originalText = StringPatternDefines.GetResultForComplete(overrideName, conversion);

            // Empty results fall back first to overrideName and then to a single space, and each
            // fallback logs an error. The text passed on from this branch is therefore never
            // empty.
            if (originalText.Length == 0)
            {
                Debug.LogError(" ButtonPromptUI prepare text replace empty string");
                originalText = overrideName;
            }

            if (originalText.Length == 0)
            {
                Debug.LogError(" ButtonPromptUI prepare text replace empty string");
                originalText = " ";
            }
        }

        // replaceStringPattern has top priority and uses replacementText unchanged. Otherwise the
        // chosen text is used raw when no string replacement was requested, or passed through
        // LocTags() when it was. The result fills the "text_rule" slot of the pattern.
        SetPromptText(FastComplexString.GetString("button_prompt_text", ("text_rule", replaceStringPattern == true ? replacementText
            : (performStringReplacement == false ? originalText : originalText.LocTags()))));
    }

    public void SetAlpha(float newAlpha)
    {
        canvasGroup.alpha = newAlpha;
    }

    public void SetPromptText(string newText)
    {
        promptText.text = newText;
    }

    public void SetPromptLocFmtText(string newText, params object[] fmtArgs)
    {
        promptText.text = newText.LocFormat(fmtArgs);
    }

    public void SetResourceImage(Sprite resourceSprite)
    {
        resourceImage.sprite = resourceSprite;
    }

    public void Set()
    {
        // Activating the object fires OnEnable, which already calls UpdatePrompt. This second call
        // then returns without doing anything, because hasInit is already set.
        SetActive(true);
        UpdatePrompt();
    }

    public void Set(string newText, Sprite buttonSprite)
    {
        SetPromptText(newText);
        primaryButtonImage.sprite = buttonSprite;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
        // Alpha follows the active flag, so a prompt that SetInactive left at alpha 0 becomes
        // visible again when it is reactivated.
        SetAlpha(active ? 1 : 0);
    }

    public void SetInactive(bool keepActive = false)
    {
        // With keepActive set, the object stays active but fully transparent; by default it is
        // deactivated.
        gameObject.SetActive(keepActive);
        SetAlpha(0);
    }
}
