/*
 * Light-emitting device whose activity follows its own on flag rather than toolbar equip state. In
 * each active frame, OnUpdate maps currentIntensity to the light's intensity through a power curve
 * and to its range linearly. It then tints the light from the ambient lighting at the player's
 * voxel, the same way the flashlight does. TurnOn and TurnOff set the flag and show or hide
 * mainObj together, and Start turns the device off.
 */
using UnityEngine;

public class HCD : Equipment
{
    public float volumeSmoother;
    public float volumeExpBoost;
    public float volumeMulBoost;

    public Light dynamicLight;

    public float minIntensity;
    public float maxIntensity;

    public float minRange;
    public float maxRange;

    public override bool isActive
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _isOn;
        }
    }

    public bool _isOn = false;
    
    public bool isOn
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _isOn;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void Start()
    {
        TurnOff();
    }

    /// <summary>
    /// Input read in each active frame to drive the light's intensity and range.
    /// </summary>
    public float currentIntensity = 0f;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnUpdate()
    {
        // With min 1, max 5, currentIntensity 0.5, volumeExpBoost 2 and volumeMulBoost 1,
        // intensity is 4 * 0.25 + 1 = 2; with range from 2 to 10, the range is 6.
        dynamicLight.intensity = (maxIntensity - minIntensity) * Mathf.Pow(currentIntensity, volumeExpBoost) * volumeMulBoost + minIntensity;
        dynamicLight.range = (maxRange - minRange) * currentIntensity + minRange;

        VoxelSurfaceColorFactor factor = new VoxelSurfaceColorFactor();

        // Only the color depends on finding a surface factor; intensity and range are set every
        // active frame.
        if(VoxelManager.instance.TryGetSurfaceColorFactor(Player.instance.voxelPos, out factor)) {
            LightingManager.AmbientColor ambientColor = LightingManager.main.GetCurColor();

            Color lightMult = Color.white;

            ColorToColorCurve curve = null;
            VoxelDataMap map = VoxelManager.instance.GetLayerDataMapDefinition();

            switch(LightingManager.main.lightingType) {
                case LightingManager.LightingType.Realistic: {
                    curve = map.voxelLightingEffectCurveRealistic;
                    break;
                }
                case LightingManager.LightingType.Neon: {
                    curve = map.voxelLightingEffectCurveNeon;
                    break;
                }
            }

            if(curve != null) {
                lightMult = Color.Lerp(Color.white, curve.Evaluate(factor.effectiveColorIntensity), factor.colorIntensity);
            }

            dynamicLight.color = ambientColor.colorGradient.Evaluate(factor.effectiveHeightFactor) * lightMult;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void TurnOn()
    {
        // The assignment inside the call sets the flag and passes the same value, so the flag and
        // mainObj change together.
        mainObj.SetActive(_isOn = true);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void TurnOff()
    {
        mainObj.SetActive(_isOn = false);
    }
}
