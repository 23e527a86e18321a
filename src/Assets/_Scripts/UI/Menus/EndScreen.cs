/*
 * Shows and hides the end screen for finalQuest. QuestFinished activates mainObj, and the
 * EndScreenInAnim coroutine then waits showScreenDelay seconds of real time, turns off UI input,
 * and slides and fades the background and main panels in over animDuration. Cancel hides mainObj
 * while the final or racket courses quest is current, and EndScreenOutAnim plays the reverse and
 * turns UI input back on.
 */
using NaughtyAttributes;
using Rewired;
using RFUniverse.Managers;
using System.Collections;
using UnityEngine;

public partial class EndScreen : MonoBehaviour
{
    [SerializeField] public GameObject            mainObj;

    [Space(10)]
    [SerializeField] public float                 showScreenDelay;

    [Space(10)]
    [SerializeField] public QuestData             finalQuest;
    
    [Header("Animation")]
    [SerializeField] public AnimationCurve        slideInCurve;
    [SerializeField] public AnimationCurve        fadeCurve;
    [SerializeField] public float                 animDuration;
    [SerializeField] public RectTransform         mainXFM;
    [SerializeField] public CanvasGroup           mainCanvasGroup;
    [SerializeField] public RectTransform         bgXFM;
    [SerializeField] public CanvasGroup           bgCanvasGroup;
    
    [SerializeField] public ButtonPromptUI        keepPlayingPrompt;

    public bool                  screenTriggered;
    /// <summary>
    /// Horizontal offsets reached at a curve value of 1, added to the resting positions.
    /// </summary>
    public float                 bgXMovement, mainXMovement;
    public Vector2               originalBGPosn;
    public Vector2               originalMainPosn;
    public bool isOpen => mainObj.activeInHierarchy;

    public void Awake()
    {
        // The resting positions are taken once, so SetPosition always offsets from the layout's
        // starting place.
        originalBGPosn   = bgXFM.anchoredPosition;
        originalMainPosn = mainXFM.anchoredPosition;
    }

    public void Update()
    {
        // Hide the screen on cancel while the final quest or the racket courses quest is current
        if (ReInput.players.GetPlayer(0).GetButtonDown("Cancel") 
            && isOpen 
            && (QuestManager.instance.GetCurrentQuest() == finalQuest || QuestManager.instance.GetCurrentQuest() == QuestManager.instance.racketCoursesQuest))
            mainObj.SetActive(false);
    }

    public void QuestFinished(QuestData qd)
    {
        // After EndScreenInAnim has run with the screen shown, screenTriggered stops QuestFinished
        // from showing it again.
        if (qd == finalQuest && !screenTriggered)
            mainObj.SetActive(true);
    }

    public IEnumerator EndScreenInAnim()
    {
        float timeOutTime =  Time.realtimeSinceStartup + showScreenDelay;

        while (Time.realtimeSinceStartup < timeOutTime)
            yield return null;

        // If the screen was closed during the delay, nothing animates and screenTriggered stays
        // false.
        if (mainObj.activeSelf)
        {
            // Disable UI input
            EventSystemManager.instance.inputModule.gameObject.SetActive(false);

            float timeActive = 0;
            float fraction   = 0;
            // Closing the screen mid-animation stops the loop; either way the screen is then
            // snapped to its end state.
            while (isOpen && fraction <= 1)
            {
                fraction                    = timeActive / animDuration;
                
                SetPosition(fraction);
                SetFade(fraction);

                // Each frame adds at most StaticData.maximumDeltaTimestep, so a long frame slows
                // the animation instead of skipping ahead.
                timeActive                  += Mathf.Min(Time.deltaTime, StaticData.maximumDeltaTimestep);
                yield return null;
            }

            SetPosition(1);
            SetFade(1);

            screenTriggered = true;
        }
    }

    public IEnumerator EndScreenOutAnim()
    {
        float timeActive = 0;
        float fraction   = 0;
        // The loop runs only after a triggered show and while the screen is closed; otherwise the
        // screen snaps straight to the hidden state, and input is still turned back on.
        while (!isOpen && fraction <= 1 && screenTriggered)
        {
            fraction = timeActive / animDuration;

            SetPosition(1 - fraction);
            SetFade(1 - fraction);

            timeActive += Mathf.Min(Time.deltaTime, StaticData.maximumDeltaTimestep);
            yield return null;
        }

        SetPosition(0);
        SetFade(0);

        // Enable UI input
        EventSystemManager.instance.inputModule.gameObject.SetActive(true);
    }

    public void SetPosition(float fraction)
    {
        // With a movement of 200 and a curve value of 0.5, a panel sits 100 units right of its
        // resting position.
        float t = slideInCurve.Evaluate(fraction);
        bgXFM.anchoredPosition   = originalBGPosn + new Vector2(bgXMovement * t, 0);
        mainXFM.anchoredPosition = originalMainPosn + new Vector2(mainXMovement * t, 0);
    }

    public void SetFade(float fraction)
    {
        float alpha           = fadeCurve.Evaluate(fraction);
        bgCanvasGroup.alpha   = alpha;
        mainCanvasGroup.alpha = alpha;
    }

}
