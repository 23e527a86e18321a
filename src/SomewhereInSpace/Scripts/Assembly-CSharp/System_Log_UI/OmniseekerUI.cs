/*
 * Drives the omniseeker panel. Open enables the canvas, unlocks the mouse under the omniseeker
 * flag and enters frequency-select mode, and Close undoes the first two. Switching mode swaps the
 * frequency-select and signal-strength groups, hides or shows the other-known-resource cards, and
 * reloads the frequency range and target from the player's omniseeker and the current system's
 * zone data. SetTargetFreq then snaps the displayed band to step-wide buckets counted from the
 * minimum frequency.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;


public class OmniseekerUI : MonoBehaviour
{
    public static OmniseekerUI _instance;

    /// <summary>
    /// When no instance has been assigned, this lazily builds a bare OmniseekerUI with an OnOff
    /// image child and a card pool, and it returns that same object on later calls.
    /// </summary>
    public static OmniseekerUI instance
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("OmniseekerUI").AddComponent<OmniseekerUI>();
                _instance.OnOffSprite = new GameObject("OnOff").AddComponent<UnityEngine.UI.Image>();
                _instance.OnOffSprite.transform.SetParent(_instance.transform);
                _instance.otherKnownResourcesPool = new(_instance.otherKnownResourcePrefab, _instance.otherKnownResourcesContainer);
            }
            return _instance;
        }
    }

    public bool isOpen;

    [SerializeField] public Canvas myCanvas;
    [SerializeField] public RectTransform topLevelRect;
    
    [SerializeField] public CanvasGroup menu;
    
    [SerializeField] public CanvasGroup frequencySelectCG;
    [SerializeField] public CanvasGroup signalStrenthCG;
    
    [Space(10)]
    [SerializeField] public TextMeshProUGUI lowerBound;
    [SerializeField] public TextMeshProUGUI targetFreq;
    [SerializeField] public TextMeshProUGUI upperBound;

    [Space(10)]
    [SerializeField] public CanvasGroup unknownResourceCG;
    [SerializeField] public CanvasGroup targetResourceCG;
    [SerializeField] public UnityEngine.UI.Image targetResource;

    [Space(10)]
    [SerializeField] public OtherKnownResourceCard otherKnownResourcePrefab;
    [SerializeField] public RectTransform otherKnownResourcesContainer;
    public bool _frequencySelectMode;
    public bool frequencySelectMode { get => _frequencySelectMode; }

    [SerializeField] public TextMeshProUGUI signalStrength;

    [SerializeField] public int numberOfSubdivisions;

    public int targetFrequency;
    public int minFreqValue;
    public int maxFreqValue;
    public int freqStep;

    public int currentLowerBound;
    public int currentUpperBound;

    public CardUIPool<OtherKnownResourceCard, PlayerOmniseeker.SeekInfo> otherKnownResourcesPool;

    public void Start()
    {
        otherKnownResourcesPool = new(otherKnownResourcePrefab, otherKnownResourcesContainer);
    }

    #region Open and Close
    public void Open()
    {
        // The guard makes repeated Open calls no-ops, so the mouse-unlock flag is set only once
        // for each open.
        if(isOpen) return;

        myCanvas.enabled = true;

        GameLayers.SetMouseState(MouseUnlockFlags.omniseeker, isActive: true);

        isOpen = true;

        SetFrequenceSelectMode(true);
        // The target-resource group is visible only after the player's omniseeker reports that the
        // target frequency has been found.
        targetResourceCG.gameObject.SetActive(Player.instance.omniseeker.targetFreqFound);
    }

    public void Close()
    {
        if(!isOpen) return;

        myCanvas.enabled = false;

        GameLayers.SetMouseState(MouseUnlockFlags.omniseeker, isActive: false);

        isOpen = false;
    }

    #endregion

    public void SetFrequenceSelectMode(bool isEnabled)
    {
        _frequencySelectMode = isEnabled;

        frequencySelectCG.gameObject.SetActive(isEnabled);
        signalStrenthCG.gameObject.SetActive(!isEnabled);

        // Other-known cards get SetHidden(true) in select mode and SetHidden(false) in
        // signal-strength mode.
        foreach (var card in otherKnownResourcesPool.activeCards)
            card.SetHidden(isEnabled);
        
        RefreshResourceIndicators();
    }

    public void RefreshResourceIndicators()
    {
        // This resets min, max and step from the player's omniseeker, and SetMinMax also
        // recomputes the band around the current targetFrequency.
        SetMinMax(
            Player.instance.omniseeker.info.minFreq,
            Player.instance.omniseeker.info.maxFreq,
            Player.instance.omniseeker.currentStepValue);

        // Zone data is looked up by WarpController.systemIndexCheck, so the shown target frequency
        // and sample ore follow the current system.
        OtherKnownResourcesInSystemData oksd = ResourceDatabase.Instance.GetResourceZoneData(WarpController.systemIndexCheck);
        targetFreq.text = oksd.oreFrequency.ToString();
        // If the sample ore id resolves to null, the image's sprite is set to null instead of
        // throwing.
        targetResource.sprite = SaveState.GetResInfoFromId(oksd.sampleOreID)?.sprite;
    }

    public void PlaceOtherKnownResource(PlayerOmniseeker.SeekInfo seekInfo)
    {
        // Each call takes one card from the pool and positions it from the seek info, and cards
        // stay until Clear empties the pool.
        otherKnownResourcesPool.GetFromPool(out OtherKnownResourceCard card, seekInfo);
    }

    public void SetMinMax(int minFreq, int maxFreq, int step)
    {
        minFreqValue = minFreq;
        maxFreqValue = maxFreq;
        freqStep = step;

        currentUpperBound = minFreqValue + freqStep;

        RefreshMinMax();
    }

    public void SetTargetFreq(int targetFrequency)
    {
        this.targetFrequency = targetFrequency;
        RefreshMinMax();
    }

    void RefreshMinMax()
    {
        // This finds the step-wide bucket, counted from minFreqValue, that holds the target. For
        // example, min 100, step 50 and target 237 give offset 37, so the band is 200 to 249.
        // Mathf.Repeat keeps the offset non-negative, so target 80 gives offset 30 and a band of
        // 50 to 99.
        float freqOffset = Mathf.Repeat(targetFrequency - minFreqValue, freqStep);
        currentLowerBound = targetFrequency - (int)freqOffset;
        currentUpperBound = currentLowerBound + (freqStep - 1);

        lowerBound.text = currentLowerBound.ToString();
        upperBound.text = currentUpperBound.ToString();
    }

    public void SetSignalStrength(int strength)
    {
        signalStrength.text = strength + "%";
    }

    [SerializeField] public UnityEngine.UI.Image OnOffSprite;
    public Color onColor;
    public Color offColor;

    public List<bool> selectedProps;
    public int selectionIndex;
    public List<int> selectedPropIds = new List<int>();
    public List<int> selectedBuildableIds = new List<int>();
    public int selectedResId;

    public void Clear()
    {
        otherKnownResourcesPool.HardClearCards();
    }
}
