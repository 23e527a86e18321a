using NaughtyAttributes;
using Source.EventManagement;
using Source.EventManagement.Models;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

#region Solar Entity

public class SolarEntity : MonoBehaviour
{
    [System.Serializable]
    public class LightSettings
    {
        public float intensityScalar;
        public Light light;
    }

    [SerializeField] public float _coneSize;
    [SerializeField] public float _powerOutput;
    [SerializeField] public float _cycleLength;
    [SerializeField] public float _cyclePhase;
    [SerializeField] public float _powerRadius;
    [Space(10f), SerializeField] public Transform rotationTransform;
    [SerializeField] public List<LightSettings> lightSettings;
    [SerializeField] public List<Renderer> renderers;
    [Header("Light Properties"), SerializeField] public AnimationCurve intensityCurve;
    [SerializeField] public float minIntensity;
    [SerializeField] public float maxIntensity;
    [SerializeField] public AnimationCurve gradientCurve;
    [SerializeField] public Gradient lightGradient;

    public float coneSize { [MethodImpl(MethodImplOptions.NoInlining)] get => _coneSize; }
    public float powerOutput { [MethodImpl(MethodImplOptions.NoInlining)] get => _powerOutput; }
    public float cycleLength { [MethodImpl(MethodImplOptions.NoInlining)] get => _cycleLength; }
    public float cyclePhase { [MethodImpl(MethodImplOptions.NoInlining)] get => _cyclePhase; }
    public float powerRadius { [MethodImpl(MethodImplOptions.NoInlining)] get => _powerRadius; }
    public float intensity { [MethodImpl(MethodImplOptions.NoInlining)] get => aax; [MethodImpl(MethodImplOptions.NoInlining)] set => aax = value; }

    public float timeElapsed;
    public float aax;
    public MaterialPropertyBlock propBlock;
    public HashSet<uint> connectedPanels = new HashSet<uint>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        timeElapsed = 0;

        if (propBlock == null)
            propBlock = new MaterialPropertyBlock();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        // The output and radius are announced only once, on Start. Later changes to these fields
        // are not re-sent.
        PowerEvents.OnProducerChanged?.Invoke(new PowerProducerEntityPackage(powerOutput, powerRadius));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        //Local time to show the sun moving in visual space 
        timeElapsed += UnityEngine.Time.deltaTime;
        // Normalised day position. For example, cycleLength 120 and timeElapsed 30 give 0.25.
        var cycle = timeElapsed / cycleLength;

        //Cycle where it will calculate if the value reached the end of the day 
        /*If so then it will loop back to where the sun entity will be part of the next cycle along with calculations
         * associated with it
         */
        if (cycle >= 1f)
        {
            // Snaps back to the start of the cycle. Any overshoot past cycleLength is dropped, not
            // carried over.
            timeElapsed = 0f;
            cycle = 0f;
        }

        if (lightSettings != null && lightSettings.Count > 0)
        {
            //Data used for the animation / light curve
            var clamped = (cycle + cyclePhase) % 1f;

            //Used to control the light values and call all of the lights in the light settings list and set light
            SetLight(clamped);
        }

        if (rotationTransform != null)
        {
            var lClamp = Mathf.Clamp01(lightSettings[0].light.intensity);
            rotationTransform.position = lightSettings[0].light.transform.position * lClamp;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnValidate()
    {
        // OnValidate runs in the editor whenever an inspector value changes, so the lights preview
        // the current settings without entering play mode.
        var clamped = (aax * cycleLength + cyclePhase) % 1f;

        SetLight(clamped);

        if (rotationTransform != null)
        {
            //Called if the lightSettings is not null 
            if (lightSettings != null)
            {
                var lClamp = Mathf.Clamp01(1f);
                rotationTransform.position = 
                    lightSettings[0].light.transform.position * lClamp;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetLight(float clampedCycle)
    {
        // Remaps the 0..1 curve value into [minIntensity, maxIntensity]. For example, a curve
        // value of 0.5 with min 0.2 and max 1.0 gives 0.6, and a light with scalar 2 gets 1.2.
        var b = (intensityCurve.Evaluate(clampedCycle) * (maxIntensity - minIntensity)) + minIntensity;

        var gradient = gradientCurve.Evaluate(clampedCycle);
        // Wraps rather than clamps. A curve value of 1.25 reads the gradient at 0.25.
        gradient = Mathf.Repeat(gradient, 1f);

        var col = lightGradient.Evaluate(gradient);

        //Code in this function because Start is not called in editor
        for (var i = 0; i < lightSettings.Count; i++)
        {
            lightSettings[i].light.intensity = lightSettings[i].intensityScalar * b;
            lightSettings[i].light.color = col;
        }

        //light up other renderers.      
        if(renderers != null && renderers.Count > 0)
        {
            // propBlock is created in OnEnable. OnValidate can run before that, and in that case
            // the renderers are left unchanged.
            if(propBlock != null)
            {
                // One property block is shared by all renderers, so every renderer gets the same
                // colour.
                renderers.ForEach(r =>
                {
                    propBlock.SetColor("_Color", col);
                    r.SetPropertyBlock(propBlock);
                });
            }
        }
    }
}
#endregion
