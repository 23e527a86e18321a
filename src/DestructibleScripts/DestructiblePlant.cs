/*
 * A destructible that takes its interactability, prompt override and logistics object from an
 * optional PlantInfo when one is assigned, and from its own serialized fields otherwise. It also
 * holds break and impact particles and bounds relative to its transform.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class DestructiblePlant : Destructible
{
    [EditInPrefabModeOnly]
    public PlantInfo plant;
    [Space(10)]

    [EditInPrefabModeOnly]
    public List<PooledParticleData> onBreakFX;

    [EditInPrefabModeOnly]
    public PooledParticleData impactBreakFX;

    [Space(10)]
    [EditInPrefabModeOnly]
    public bool _interactable;

    [EditInPrefabModeOnly, ButtonPromptOverride] // Used if interactable is set to true on init
    public string _interactButtonPromptOverride;

    [ReadOnly]
    public Vector3 boundsSize;

    [ReadOnly]
    public Vector3 boundsCenter;

    public bool interactable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => plant == null ? _interactable : plant.interactable;
    }

    public MachineBasedLogisticsObject logisticsObject
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => plant != null ? plant.logisticsObject : null;
    }

    public string interactButtonPromptOverride
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => plant == null ? _interactButtonPromptOverride : plant.interactButtonPromptOverride;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Bounds GetBounds()
    {
        // Only transform.position is used, with no rotation or scale: position (1,0,0) with centre
        // (0,0.5,0) gives a box centred at (1,0.5,0).
        Bounds bounds = new Bounds(transform.position + boundsCenter, boundsSize);
        return bounds;
    }
}
