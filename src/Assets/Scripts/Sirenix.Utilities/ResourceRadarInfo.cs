/*
 * Asset holding the omniseeker's tuning: a frequency range with step values, seeking range and
 * cone angle, a signal strength cap, two discovery radii and three machine asset ids. A press
 * toggles the owner's omniseeker on or off. Every other callback is empty, so the seeker keeps
 * whatever state the last press left it in, even after unequip.
 */
using System.Runtime.CompilerServices;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "EquippableResourceInfo_Omniseeker", menuName = "Resources/Equippable/Equippable Resource Info (Omniseeker)")]
public class ResourceRadarInfo : EquippableResourceInfo
{
    [Header("Omniseeker")]
    public int minFreq;
    
    public int maxFreq;
    
    public int[] stepValues;

    [Header("Seeking")]

    public int maxRange;
    
    public float coneAngle;
    
    public int maxSignalStrength;

    [Header("Discovering")]    
    public int smallDiscoveryRadius;
    
    public int largeDiscoveryRadius;
    

    public PlayerOmniseeker seeker => owner.omniseeker;

    public override void OnHold() { }

    public override void OnPress()
    {
        if (seeker.isOn)
            seeker.TurnOff();
        else
            seeker.TurnOn();
    }

    public override void OnEquip() { }

    public override void OnUnequip() { }

    public override void OnSelect() { }
    public override void OnDeselect() { }
    
    public override void OnUpdate(bool isSelected) { }

    public int heatAndMechanicalMachineAssetId;

    public int electricMachineAssetId;

    public int electricAndFibrousPartsAssetId;
}
