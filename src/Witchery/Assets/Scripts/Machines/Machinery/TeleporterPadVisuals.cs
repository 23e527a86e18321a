/*
 * Visuals for a teleporter pad. Each visual update starts the need-power particles when the pad's
 * current consumption falls below the definition's rated draw, and stops them once consumption
 * reaches it. OnTeleportTo plays the teleport effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeleporterPadVisuals : MachineVisuals<TeleporterPadInstance, TeleporterPadDefinition>
{
    public TeleporterPadInstance debugTeleporter;
    [SerializeField]
    public List<Collider> stepColliders;
    
    [Space(10f)]
    [SerializeField]
    public ParticleSystem needPowerEffect;
    [SerializeField]
    public ParticleSystem teleportToEffect;
    /// <summary>
    /// Records whether the need-power effect is running, so Play and Stop are each called once per
    /// change and not on every update.
    /// </summary>
    public bool needPowerEffectIsPlaying = false;

    public override void UpdateVisuals(ref TeleporterPadInstance machineInstance, float dt)
    {
        base.UpdateVisuals(ref machineInstance, dt);
        
        if (!needPowerEffectIsPlaying && machineInstance.powerInfo.currentConsumptionKw < machineInstance.myDef.kWPowerConsumption)
        {
            needPowerEffect.Play();
            needPowerEffectIsPlaying = true;
        }
        
        if (needPowerEffectIsPlaying && machineInstance.powerInfo.currentConsumptionKw >= machineInstance.myDef.kWPowerConsumption)
        {
            needPowerEffect.Stop();
            needPowerEffectIsPlaying = false;
        }
    }

    public void OnTeleportTo()
    {
        teleportToEffect.Play();
    }
}
