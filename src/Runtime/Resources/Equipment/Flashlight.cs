/*
 * Handheld light that is active only while it is both switched on and equipped to the toolbar. In
 * each active frame it tints its point lights from the ambient lighting at the player's voxel.
 * Start finds the lamp material slot and turns the light off. ToggleLight picks TurnOn or TurnOff,
 * which enable or disable the light object, flag each PointLight and swap the lamp material, then
 * copies the resulting state into _isOn.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Flashlight : Equipment
{
    [SerializeField] public GameObject lightObj;
    /// <summary>
    /// Written by TurnOn and TurnOff, but _isOn only follows it inside ToggleLight, so calling
    /// TurnOn directly leaves isOn and isActive false.
    /// </summary>
    public bool lightOn = false;

    public override bool isActive
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _isOn && equippedToToolbar;
        }
    }

    public bool _isOn = false;

    public bool pendingTurnOn;

    public bool isOn
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return this._isOn;
        }
    }

    [SerializeField] public Material onMaterial;
    [SerializeField] public Material offMaterial;
    [SerializeField] public MeshRenderer mr;
    [SerializeField] public int materialIndex;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void Start()
    {
        // Takes the first MeshRenderer under mainObj; it must exist, since the material loop and
        // the swaps read it.
        mr = mainObj.GetComponentInChildren<MeshRenderer>();

        materialIndex = 0;
        // Finds the first shared material whose name contains "lamp_main"; if none matches, slot 0
        // is swapped.
        for(int i = 0; i < mr.sharedMaterials.Length; i++) {
            if(mr.sharedMaterials[i].name.Contains("lamp_main")) {
                materialIndex = i;
                break;
            }
        }

        TurnOff();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnUpdate()
    {
        VoxelSurfaceColorFactor factor = new VoxelSurfaceColorFactor();

        // Lights keep their previous values on frames where no surface color factor is found for
        // the player's voxel.
        if(VoxelManager.instance.TryGetSurfaceColorFactor(Player.instance.voxelPos, out factor)) {
            LightingManager.AmbientColor ambientColor = LightingManager.main.GetCurColor();

            Color lightMult = Color.white;

            ColorToColorCurve curve = null;
            VoxelDataMap map = VoxelManager.instance.GetLayerDataMapDefinition();

            // Lighting types other than these two leave curve null, so the multiplier stays white.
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
                // colorIntensity 0 gives plain white and 1 gives the full curve color, with a
                // linear blend between them.
                lightMult = Color.Lerp(Color.white, curve.Evaluate(factor.effectiveColorIntensity), factor.colorIntensity);
            }

            // Each light and its shadow light get the same color, intensity and range, taken from
            // the ambient curves at the effective height factor.
            foreach(PointLight light in lightObj.GetComponentsInChildren<PointLight>()) {
                light.light.color = ambientColor.colorGradient.Evaluate(factor.effectiveHeightFactor) * lightMult;
                light.light.intensity = ambientColor.intensityCurve.Evaluate(factor.effectiveHeightFactor);
                light.light.range = ambientColor.rangeCurve.Evaluate(factor.effectiveHeightFactor);
                light.shadowLight.color = ambientColor.colorGradient.Evaluate(factor.effectiveHeightFactor) * lightMult;
                light.shadowLight.intensity = ambientColor.intensityCurve.Evaluate(factor.effectiveHeightFactor);
                light.shadowLight.range = ambientColor.rangeCurve.Evaluate(factor.effectiveHeightFactor);
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnClick()
    {
        ToggleLight();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ToggleLight()
    {
        if (isOn == false)
        {
            TurnOn();
        }
        else
        {
            TurnOff();
        }

        _isOn = this.lightOn;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void TurnOn()
    {
        this.lightOn = true;

        lightObj.SetActive(true);
        foreach(PointLight light in lightObj.GetComponentsInChildren<PointLight>()) {
            light.on = true;
        }

        // The material array is written back whole so the renderer takes the swapped slot; the
        // materials stay shared, with no per-renderer copies.
        List<Material> mats = mr.sharedMaterials.ToList();
        mats[materialIndex] = onMaterial;
        mr.sharedMaterials = mats.ToArray();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void TurnOff()
    {
        this.lightOn = false;
        
        lightObj.SetActive(false);
        foreach(PointLight light in lightObj.GetComponentsInChildren<PointLight>()) {
            light.on = false;
        }

        List<Material> mats = mr.sharedMaterials.ToList();
        mats[materialIndex] = offMaterial;
        mr.sharedMaterials = mats.ToArray();
    }
}
