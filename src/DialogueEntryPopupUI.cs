/*
 * Shows narrative entries as a sliding subtitle popup with voice-over. OnTriggerNarrativeEntry
 * turns away entries already showing, queued or recorded in the save's regional entries, then
 * starts a coroutine that waits until ValidateEntry accepts the entry or an alternate and any
 * current message has ended. StartNarrativeString then runs AnimCoroutine, which sets the text,
 * starts the FMOD voice event, slides in, holds, slides out and either takes the next queued entry
 * or marks the popup idle. _showingMessage is the busy flag all of these read. The queue can be
 * saved and reloaded as indices into the save's regional entries.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using FMOD;
using DSP = FMOD.DSP;
using Debug = UnityEngine.Debug;
using static FMODUnity.RuntimeManager;
using System;
public class DialogueEntryPopupUI : MonoBehaviour
{
    #region Panel GameObject References
    [SerializeField] Canvas myCanvas;

    [Space(10f)]
    [SerializeField] CanvasGroup canvasGroup;
    [SerializeField] RectTransform topLevelRect;

    [SerializeField] CanvasGroup mainTextCanvasGroup;

    /// <summary>
    /// Length of each slide in and slide out; together they are taken off timeOnScreen to get the
    /// hold time.
    /// </summary>
    [SerializeField] float slideInOutDuration;
    /// <summary>
    /// Overwritten by AnimCoroutine for every message, from text length or voice length.
    /// </summary>
    [SerializeField] float timeOnScreen;
    /// <summary>
    /// Pause, with the text hidden, between one queued entry and the next.
    /// </summary>
    [SerializeField] float timeBetweenEntries;

    [Space(10f)]
    [SerializeField] AnimationCurve slideInCurve;
    [SerializeField] AnimationCurve slideOutCurve;

    [Space(10f)]
    [SerializeField] TextMeshProUGUI messageText;
    [SerializeField] TextMeshProUGUI speakerNameText;

    [SerializeField] CanvasGroup speakerPortraitCanvasGroup;
    [SerializeField] Image speakerPortraitImage;
    #endregion

    RectTransform xfm;
    float xMovement;
    Vector2 originalPosn;
    
    /// <summary>
    /// Filled by LoadPendingQueue; AnimCoroutine dequeues one entry each time a message finishes.
    /// </summary>
    Queue<NarrativeEntryData> queuedEntries = new Queue<NarrativeEntryData>();

    /// <summary>
    /// Set by StartNarrativeString and cleared when AnimCoroutine ends with an empty queue or by
    /// Reset; the trigger coroutine waits on it.
    /// </summary>
    private bool _showingMessage = false;

    /// <summary>
    /// While true, UpdateVisualization drives the text's alpha from the popup's canvas alpha.
    /// </summary>
    private bool fadeTextOnly = false;

    FMOD.Studio.EventInstance voInstance;
    private float voTrackLength;

    private NarrativeEntryData _currentEntryBeingShown;
    
    /// <summary>
    /// Last pause state passed to the voice event, so setPaused is only called when the pause state
    /// changes.
    /// </summary>
    bool wasPaused;

    [NonSerialized] public float currentVoPeakLevel;
    FMOD.ChannelGroup currentVoChannelGroup;
    DSP currentDsp;
    bool capturingPeakValue;
    public const float peakValueScaleAmount = 3f;

    public NarrativeEntryData currentEntryBeingShown
    {
        get { lock (this) return _currentEntryBeingShown; }
    }
   
    /// <summary>
    /// Caches the rect and its home position. The voice event's length arrives in milliseconds and
    /// is turned into seconds, so 2500 becomes 2.5; AnimCoroutine overwrites voTrackLength for each
    /// message.
    /// </summary>
    public void Start()
    {
        xfm = GetComponent<RectTransform>();
        originalPosn = xfm.anchoredPosition;

        voInstance.getDescription(out FMOD.Studio.EventDescription vOEvent);
        vOEvent.getLength(out int vOTrackLength);
        voTrackLength = (float)vOTrackLength / 1000;
    }

    /// <summary>
    /// Shifts the popup left by a fraction of its width equal to the canvas alpha: alpha 0 puts it
    /// at home, and alpha 0.5 with a width of 400 puts it 200 units left. While a message shows, it
    /// also pauses or resumes the voice event along with the game.
    /// </summary>
    public void Update()
    {
        lock (this)
        {
            xMovement = Mathf.Lerp(0, topLevelRect.rect.width, canvasGroup.alpha);
            topLevelRect.anchoredPosition = originalPosn - new Vector2(xMovement, 0);

            if (_showingMessage && wasPaused != Player.instance.isPaused)
            {
                print("Here");
                wasPaused = Player.instance.isPaused;
                
                // pause the audio whenever the game is paused; resume when unpaused 
                voInstance.setPaused(wasPaused);
            }
        }
    }

    /// <summary>
    /// Clears data, then writes each queued entry's index in the active save's regional entries, in
    /// queue order; an entry not in that list is written as -1.
    /// </summary>
    public void SavePendingQueue(List<int> data)
    {
        var regionalEntries = SaveDataManager.sdm.activeSave.regionalEntries;
        data.Clear();

        foreach (var entry in queuedEntries)
        {
            data.Add(regionalEntries.IndexOf(entry));
        }
    }

    /// <summary>
    /// Restores the queue in saved order, skipping indices outside the list, which includes -1.
    /// </summary>
    public void LoadPendingQueue(List<int> data)
    {
        var regionalEntries = SaveDataManager.sdm.activeSave.regionalEntries;
        foreach (var index in data.ToArray())
        {
            if (index < 0 || index >= regionalEntries.Count) continue;
            
            queuedEntries.Enqueue(regionalEntries[index]);
        }
    }

    /// <summary>
    /// Lerp from 0 to 1 returns the alpha clamped to that range, so in text-only mode the text
    /// matches the popup's alpha.
    /// </summary>
    public void UpdateVisualization()
    {
        lock (this)
        {
            if (fadeTextOnly)
            {
                mainTextCanvasGroup.alpha = Mathf.Lerp(0f, 1f, canvasGroup.alpha);
            }
        }
    }

    #region Triggering

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this is true when the entry is the one showing, or when
    /// it is anywhere in the queue.
    /// </summary>
    public bool IsPlayingOrQueued(NarrativeEntryData entry)
    {
        lock (this)
        {
            return _showingMessage && _currentEntryBeingShown == entry || queuedEntries.Contains(entry);
        }
    }

    /// <summary>
    /// Without originalOnly, entries that are showing, queued or already in the save's regional
    /// entries are dropped. With originalOnly both checks are skipped and the delayed trigger
    /// always starts.
    /// </summary>
    public void OnTriggerNarrativeEntry(NarrativeEntryData entry, bool originalOnly = false)
    {
        if (IsPlayingOrQueued(entry) && !originalOnly)
        {
            // don't want to resend something that's already cued or being shown
            return;
        }

        if (!originalOnly && SaveDataManager.sdm.activeSave.regionalEntries.Contains(entry))
        {
            return;
        }
        
        StartCoroutine(DelayedTriggerNarrativeEntry(entry, originalOnly));
    }
    
    /// <summary>
    /// Returns the entry to play, or null so the caller tries again next frame. A non-repeatable
    /// entry already in the regional entries is offered to the log and rejected. Unless
    /// originalOnly is set, each condition is checked. An entry that needs no scan, or whose
    /// scanner flag (named by the enum's ToString) is set, is returned. Otherwise a non-alternate
    /// entry switches to its alt, and the check repeats with originalOnly false.
    /// </summary>
    public NarrativeEntryData ValidateEntry(NarrativeEntryData entry, bool originalOnly = false)
    {
        lock (this)
        {
            if (!entry.repeatable && SaveDataManager.sdm.activeSave.regionalEntries.Contains(entry))
            {
                TryAddLogEntry(entry);
                return null;
            }

            if (!originalOnly)
            {
        
                for (var i = 0; i < entry.conditions.Length; ++i)
                {
                    // A conditional condition fails when the stored value differs from
                    // compareValue, and any other condition fails when they are equal. A
                    // conditional with compareValue 2 and a stored value of 3 fails, so the entry
                    // is rejected.
                    if (entry.conditions[i].conditional
                            ? SaveDataManager.sdm.GetHashedVariable<int>(entry.conditions[i].flag) !=
                              entry.conditions[i].compareValue
                            : SaveDataManager.sdm.GetHashedVariable<int>(entry.conditions[i].flag) ==
                              entry.conditions[i].compareValue
                    )
                    {
                        return null;
                    }
                }
            }
            
            if (entry.scannerState == NarrativeEntryData.ScannerState.NoScan) return entry;
            if (SaveDataManager.sdm.GetFlag(entry.scannerState.ToString())) return entry;

            if (!entry.isAlternateText)
            {
                entry = entry.alt;
            }

            return ValidateEntry(entry);
        }
    }

    /// <summary>
    /// Only entries flagged to join the log after their first playback are added, to the logs list
    /// of the ship's logs console; that console is cast to ComputerPanelUI, and the cast throws
    /// InvalidCastException for any other type.
    /// </summary>
    private void TryAddLogEntry(NarrativeEntryData entry)
    {
        if (entry.addToLogAfterFirstPlayback)
        {
            var yManager = SaveDataManager.sdm.activeSave.shipManager;
            var panel = (ComputerPanelUI)yManager.consoles[yManager.logsModule];
            
            panel.levelLogsList.AddLogEntry(entry);
        }
    }

    /// <summary>
    /// Does nothing unless a message is showing. It stops the voice at once, cancels every
    /// coroutine on this component and hides the popup; the queue is left as it is.
    /// </summary>
    public void Stop()
    {
        lock (this)
        {
            if (!_showingMessage) return;

            voInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);

            Debug.Log("sam - Stopping dialogue");
            StopAllCoroutines();
            Reset();
        }
    }

    /// <summary>
    /// Cancels and resets without stopping the voice event, sets DEATHLOC.doubleLogged, and starts
    /// the given entry directly, skipping validation and the queue.
    /// </summary>
    public void StopandPlay(NarrativeEntryData entry)
    {
        StopAllCoroutines();
        Reset();
        DEATHLOC.doubleLogged = true;
        StartNarrativeString(entry);
    }

    /// <summary>
    /// Polls once per frame until validation returns an entry. When an alternate was chosen, it
    /// waits a second and for the current message to end, then gives up if that alternate is
    /// already showing or queued. Finally it waits for any current message to end and starts the
    /// entry.
    /// </summary>
    public IEnumerator DelayedTriggerNarrativeEntry(NarrativeEntryData entry, bool originalOnly)
    {
        NarrativeEntryData validatedEntry;

        while ((validatedEntry = ValidateEntry(entry, originalOnly)) == null)
        {
            yield return null;
        }

        if (entry != validatedEntry)
        {
            Debug.Log("sam - Validated entry is different from original entry accessed");
            yield return new WaitForSeconds(1);

            while (_showingMessage)
            {
                yield return null;
            }
            
            // yield break ends the coroutine, so this loop runs at most once and acts as an if.
            while (IsPlayingOrQueued(validatedEntry))
            {
                // don't want to resend something that's already cued or being shown
                yield break;
            }
        }

        if (!_showingMessage)
        {
            StartNarrativeString(validatedEntry);
        }
        else
        {
            while (_showingMessage)
            {
                yield return null;
            }

            StartNarrativeString(validatedEntry);
        }
    }

    #endregion



    /// <summary>
    /// Snaps the popup home and hides it. StopAllCoroutines also ends any coroutine on this
    /// component that called it; the queue is not touched.
    /// </summary>
    public void Reset()
    {
        lock (this)
        {
            Debug.Log("sam - Reseting narrative popup");
            _showingMessage = false;
            messageText.text = "";
            StopAllCoroutines();
            xfm.anchoredPosition = originalPosn;
            canvasGroup.alpha = 0f;
        }
    }
    
    /// <summary>
    /// Replaces the current entry and starts a new animation alongside any that is already running.
    /// </summary>
    public void StartNarrativeString(NarrativeEntryData entryData)
    {
        lock (this)
        {
            _currentEntryBeingShown = entryData;

            _showingMessage = true;

            StartCoroutine(AnimCoroutine());
        }
    }

    /// <summary>
    /// Plays one message from start to finish and then either chains to the next queued entry or
    /// clears _showingMessage. The speaker portrait is shown only when more entries are waiting in
    /// the queue.
    /// </summary>
    IEnumerator AnimCoroutine()
    {
        messageText.text = _currentEntryBeingShown.shortText;
        speakerNameText.text = _currentEntryBeingShown.speaker.ToString().ToUpper();

        if (queuedEntries.Count > 0)
        {
            speakerPortraitCanvasGroup.alpha = 1;
        
            if (speakerPortraitImage.sprite != _currentEntryBeingShown.portrait)
            {
                speakerPortraitImage.sprite = _currentEntryBeingShown.portrait;
            }
        }
        else
        {
            speakerPortraitCanvasGroup.alpha = 0;
        }

        // Also fills voTrackLength through the out parameter, which is used for the timing below.
        voInstance = VOPlaybackManager.instance.GetDialogueEventInstance(_currentEntryBeingShown.shortTextVOKey, _currentEntryBeingShown.speaker, out voTrackLength);
        voInstance.setReverbLevel(0, (_currentEntryBeingShown.receivesReverb) ? 0.25f : 0);
        voInstance.setParameterByName("Reverb Enabled?", (_currentEntryBeingShown.receivesReverb) ? 1 : 0);

        print($"Text sent to VO: {messageText.text}");
        voInstance.setParameterByName("Aud or Log", (_currentEntryBeingShown.addToLogAfterFirstPlayback) ? 1 : 0); 

        voInstance.setVolume(PreferencesAndModifiers.pam.voiceVolume);

        // With subtitles on, or no valid voice instance, the message stays at least 5 seconds, or
        // one second per 18 characters of text plus speaker name if longer. 72 characters gives 4,
        // so 5 is used; 126 characters gives 7.
        var maxMessageTime = 5f;

        // Cleared so that Update passes the pause state on the first paused frame.
        wasPaused = false;

        voInstance.start();

        var isValid = true;

        if (PreferencesAndModifiers.pam.subtitlesEnabled || !voInstance.isValid()) 
        {
            timeOnScreen = Mathf.Max(maxMessageTime, (messageText.text.Length + speakerNameText.text.Length) / 18f);

            if (PreferencesAndModifiers.pam.subtitlesEnabled)
            {
                isValid = true;
            }
            else
            {
                isValid = true;
            }
        }
        else
        {
            // Without subtitles a valid voice event sets the timing: its length plus half a
            // second.
            timeOnScreen = voTrackLength + 0.5f;   
        }

        var timePlaying = 0f;

        // The hold time is what is left after both slides, and never less than 0; 5 seconds with
        // 0.5-second slides leaves a 4-second hold.
        float showDuration = Mathf.Max(timeOnScreen - slideInOutDuration - slideInOutDuration, 0);

        // With nothing queued the whole popup slides in through the canvas alpha; with more
        // waiting, only the text is shown, at once.
        if (queuedEntries.Count == 0)
        {
            fadeTextOnly = false;

            while (timePlaying < slideInOutDuration && isValid)
            {
                timePlaying += Time.deltaTime;
                canvasGroup.alpha = Mathf.Clamp01(slideInCurve.Evaluate(timePlaying / slideInOutDuration));
                xfm.anchoredPosition = originalPosn - new Vector2(xMovement, 0);
                yield return null;
            }

            timePlaying = 0f;
        }
        else
        {
            fadeTextOnly = true;
            mainTextCanvasGroup.alpha = 1f;
        }

        while (timePlaying < showDuration && isValid)
        {
            timePlaying += Time.deltaTime;
            yield return null;
        }

        timePlaying = 0f;

        // The slide out evaluates its curve from 1 down to 0, the reverse of the slide in.
        if (queuedEntries.Count == 0)
        {
            fadeTextOnly = false;

            while (timePlaying < slideInOutDuration && isValid)
            {
                timePlaying += Time.deltaTime;
                canvasGroup.alpha = Mathf.Clamp01(slideOutCurve.Evaluate(1f - timePlaying / slideInOutDuration));
                xfm.anchoredPosition = originalPosn - new Vector2(xMovement, 0);
                yield return null;
            }

            timePlaying = 0f;
        }
        else
        {
            // Between queued entries only the text is hidden, for timeBetweenEntries, while the
            // popup stays up.
            fadeTextOnly = true;
            mainTextCanvasGroup.alpha = 0f;

            while (timePlaying < timeBetweenEntries && isValid)
            {
                timePlaying += Time.deltaTime;

                yield return null;
            }
        }

        // Chaining keeps _showingMessage true, so trigger coroutines that are waiting keep
        // waiting.
        if (queuedEntries.Count > 0)
        {
            Debug.Log("sam - queued entries were more than 0, dequeueing next entry");
            var nextEntry = queuedEntries.Dequeue();
            StartNarrativeString(nextEntry);
        }
        else
        {
            Debug.Log("sam - queued entries were 0");

            // Waits for Update to bring the rect back home, which happens once the canvas alpha
            // has returned to 0 through the slide out.
            while (xfm.anchoredPosition != originalPosn)
            {
                yield return null;
            }

            xfm.anchoredPosition = originalPosn;
            _showingMessage = false;
            canvasGroup.alpha = 0;
        }
    }
}
