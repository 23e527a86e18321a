using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SystemLogMessageCard : CardUI<SystemMessageInfo>
{
    public RectTransform xfm;

    [Space(10)]
    [SerializeField] public TextMeshProUGUI messageText;

    [SerializeField] public Image[] messageIcons;
    [SerializeField] public Image[] sidebars;

    [SerializeField] public CanvasGroup highlightCG;

    [Space(10)]
    public float fadeOutDuration;

    [SerializeField] public float flashDuration;

    public SystemMessageInfo info;
    public bool isHighlighting;
    public float timeActivated;

    /// <summary>
    /// Looked up on each access, so the card must sit under a SystemLogUI.
    /// </summary>
    public SystemLogUI systemLog => GetComponentInParent<SystemLogUI>();

    public Coroutine fadeCoroutine;

    #region Core Methods
    public override void Set(SystemMessageInfo info)
    {
        this.info = info;

        messageText.text = info.message;
        highlightCG.alpha = 0f;

        isHighlighting = false;


        if (!systemLog.overrideStyle)
        {
            Refresh();
            return;
        }

        // uiSettings is indexed by the message type's integer value and needs an entry for every
        // type.
        SystemLogUI.MessageCardUISettings settings = systemLog.uiSettings[(int)info.type];
        SetUISettings(settings);
    }

    public void SetPosition(int index, float spacing)
    {
        // Each card sits one spacing below the last, e.g. index 3 with spacing 20 gives y = -60.
        xfm.localPosition = new Vector3(0f, index * -spacing, 0f);
    }

    public void Refresh()
    {
        SystemMessageInfo.MessageType style = info.type;
        SystemLogUI.MessageCardUISettings settings = systemLog.uiSettings[(int)style];

        SetUISettings(settings);
    }

    public void Focus()
    {
        // SFX: I want to fade in (or if I've already faded out, instantly turn on). Fading out takes 2-3 seconds.
        // Also the flashing highlight that appears on new messages. Also maybe the sound that goes along with that, if players need it?

        if (isHighlighting)
            StopCoroutine(FlashHighlight());

        StartCoroutine(FlashHighlight());
    }
    #endregion

    #region Settings
    public void SetUISettings(SystemLogUI.MessageCardUISettings settings)
    {
        messageText.color = settings.textColor;

        // loop through all our message icon image components and set active and sprite accordingly
        for (int i = 0; i < messageIcons.Length; i++)
        {
            // Image components past the end of settings.icons keep their earlier sprite and active
            // state.
            if (i == settings.icons.Length)
                break; // * if our list of icons is smaller than the total allocated icon image components

            Sprite currSprite = settings.icons[i];
            bool spriteExists = !(currSprite == null);

            messageIcons[i].sprite = currSprite;
            messageIcons[i].gameObject.SetActive(spriteExists);
        }

        // go in reverse and turn off pieces of our sidebars depending on our threatLevel
        for (int i = sidebars.Length - 1; i > info.threatLevel; --i)
            sidebars[i].gameObject.SetActive(false);
    }
    #endregion

    #region Highlight Coroutine

    /// <summary>
    /// If the highlight is already visible, it is set to full with no animation. Otherwise it eases
    /// from 1 to 0 over flashDuration. Either way the card fades out afterwards.
    /// </summary>
    public IEnumerator FlashHighlight()
    {
        isHighlighting = true;
        StopFade();

        if (highlightCG.alpha > 0f)
        {
            highlightCG.alpha = 1f;
        }
        else
        {
            float currentTime = 0f;

            highlightCG.alpha = 1f;
            while (currentTime < flashDuration)
            {
                yield return null;

                currentTime += Time.deltaTime;

                float nextAlpha = EasingFunctions.EaseOutExpo(1, 0, currentTime / flashDuration);
                highlightCG.alpha = nextAlpha;
            }
        }

        Fade();


        isHighlighting = false;
    }
    #endregion

    #region Fade Coroutine
    public void Fade()
    {
        // Kept so StopFade can cancel this fade.
        fadeCoroutine = StartCoroutine(FadeOut());
    }

    public void StopFade()
    {
        // SFX: I want to stop the fade and instantly turn me on.
        if (fadeCoroutine != null)
            StopCoroutine(fadeCoroutine);

        // Alpha goes back to 1 even when no fade was running.
        canvasGroup.alpha = 1;
    }

    // this coroutine is started only when we expect it to run
    public IEnumerator FadeOut()
    {
        float currentTime = 0; // * we've just started

        while (currentTime < fadeOutDuration)
        {
            yield return null;

            // SFX: I want to fade out!
            currentTime += Time.deltaTime;

            float value = EasingFunctions.EaseOutExpo(1, 0, currentTime / fadeOutDuration);
            canvasGroup.alpha = value;
        }
    }
    #endregion
}
