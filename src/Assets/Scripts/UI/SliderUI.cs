/*
 * Wraps a Unity Slider with a cached currentValue and an optional value label. Every entry point
 * writes currentValue and then calls Refresh. Refresh pushes the value back to the slider without
 * notify, updates the label, and raises OnChange only when asked. Set and OnValueChange notify;
 * SetWithoutNotify does not.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using NaughtyAttributes;

public class SliderUI : MonoBehaviour
{
    public Slider slider;
    [SerializeField] public bool showValue;
    [ShowIf("showValue"), SerializeField] public bool showValueOutOfMaxFormat;
    [ShowIf("showValue"), SerializeField] public bool showValueAsPercentage;
    [SerializeField] public CanvasGroup sliderValueCG;
    [SerializeField] public TextMeshProUGUI valueText;
    /// <summary>
    /// Fraction of maxValue moved by each StepValue call.
    /// </summary>
    [SerializeField] public float sliderStepMultiplier;
    
    public Action<float> OnChange;
    
    public float currentValue;

    
    public void Refresh(bool notify)
    {
        if ( slider != null ) 
            slider.SetValueWithoutNotify( currentValue );

        if ( sliderValueCG != null )
            sliderValueCG.alpha = showValue ? 1 : 0;

        if ( showValue && valueText != null && slider != null )
        {
            // Percentage wins if both formats are on. It is measured against maxValue alone: 0.35
            // of 1 gives "35%", while out-of-max shows 3 of 10 as "3/10".
            if ( showValueAsPercentage )
                valueText.text = Mathf.RoundToInt( currentValue / slider.maxValue * 100 ) + "%";
            else if ( showValueOutOfMaxFormat )
                valueText.text = currentValue + "/" + slider.maxValue;
            else
                valueText.text = currentValue.ToString();
        }

        if ( notify )
            OnChange?.Invoke( currentValue );
    }

    public void Set(float value)
    {
        SetWithoutNotify(value);
        
        Refresh( true );
    }
    
    public void SetWithoutNotify(float value)
    {
        currentValue = value;
        Refresh( false );
    }

    public void OnValueChange(float newValue)
    {
        // Refresh writes the value back through SetValueWithoutNotify, which does not raise the
        // slider's onValueChanged, so this does not trigger itself.
        currentValue = newValue;
        Refresh( true );
    }

    public void StepValue( int stepDirection )
    {
        // Assigning slider.value is clamped to the slider's range and raises its onValueChanged.
        // With max 100, multiplier 0.1 and direction -1, the value drops by 10.
        slider.value += slider.maxValue * sliderStepMultiplier * stepDirection;
    }
}
