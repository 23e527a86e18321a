/*
 * Destruction settings shared by prop instances that are addressed through
 * PropStreaming.InstanceLookup. They cover health with a muscle-rank bonus, minimum hit strength,
 * particle effects, bounds relative to the spawn position, and material rewards. WouldBeDestroyed
 * and OnBreak read the instance's BreakLevel from the DestructibleController backing store;
 * OnBreak spawns effects and then asks that controller to break the instance. Interact runs Pickup
 * 0.2 seconds later, and Pickup records each reward in the destructible collection and adds a
 * quarter of it to the resource totals.
 */
using NaughtyAttributes;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Traits;
using UnityEngine;

// Location on disk where this will get created
[CreateAssetMenu(fileName = "Destructible Data_", menuName = "Prop Data/Destructible Data")]
public class DestructibleData : ScriptableObject
{
    [ReadOnly]
    public int minBreakStrength;
    [ReadOnly]
    public int startHealth;

    [Space(10)]
    [ReadOnly]
    public List<DestructibleReward> rewards;

    [Space(10)]
    [ReadOnly]
    [Tooltip("What this material sounds like when walked over or impacted")]
    public SoundType soundType;

    [Space(10)]
    [ReadOnly]
    public bool useParticles;

    [ReadOnly]
    public List<PooledParticleData> onBreakFX;

    [ReadOnly]
    public PooledParticleData impactBreakFX;

    [Space(10)]
    [ReadOnly]
    public Vector3 boundsSize;

    [ReadOnly]
    public Vector3 boundsCenter;

    [Space(10)]
    public bool interactable;

    [ReadOnly, ButtonPromptOverride] // Used if interactable is set to true on init
    public string interactButtonPromptOverride;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetCurrentHealth(PropStreaming.InstanceLookup lookup)
    {
        // A bonus applies only while the trait is in use, and only at exact rank values 20, 30, 40
        // and 50, rounded up. For example, startHealth 25 at rank 30 gives 25 + ceil(3.75) = 29.
        int health = startHealth;
        if (!TraitListManager.instance.TraitInUseByPlayer("EqP9ZVrDSUGgR-yGadTNeA"))
        {
            return health;
        }

        // Apply muscle rankup health bonus
        switch (TraitManager.instance.rankData.muscle.ranks)
        {
            // Rank 2
            case 20:
                health += (int)Mathf.Ceil((float)startHealth * 0.10f);
                break;
            // Rank 3
            case 30:
                health += (int)Mathf.Ceil((float)startHealth * 0.15f);
                break;
            // Rank 4
            case 40:
                health += (int)Mathf.Ceil((float)startHealth * 0.20f);
                break;
            // Rank 5
            case 50:
                health += (int)Mathf.Ceil((float)startHealth * 0.30f);
                break;
            default:
                break;
        }

        return health;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool WouldBeDestroyed(PropStreaming.InstanceLookup lookup, int hitStrength)
    {
        DestructibleController destructibleController = (DestructibleController)lookup.backingStore;
        BreakLevel breakLevel = destructibleController.breakLevels[lookup.index];
        int health = GetCurrentHealth(lookup);

        // A fully broken instance always counts as destroyed. Otherwise the hit must reach both
        // minBreakStrength and current health: with a minimum of 10 and health 29, a hit of 20
        // fails and a hit of 30 passes.
        return
            (breakLevel == BreakLevel.Full) ||
            (hitStrength >= minBreakStrength && hitStrength >= health);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnBreak(in PropStreaming.InstanceLookup lookup, in float radius, in float force, in Vector3 center, in bool showImpactFX)
    {
        PropStreaming.InstanceLookup.AssertCanAccess(lookup);
        DestructibleController destructibleController = (DestructibleController)lookup.backingStore;

        //Check for NaN values
        if (destructibleController._isDestroying && float.IsNaN(force) && float.IsNaN(radius))
        {
            // This returns only when the controller is already destroying and both values are NaN;
            // a single NaN still reaches BreakFullRange.
            return;
        }

        BreakLevel breakLevel = destructibleController.breakLevels[lookup.index];

        // Apply break FX
        Bounds bounds = GetBounds(lookup.spawnData);
        // BreakLevel None counts as an impact and spawns impactBreakFX only when particles are
        // enabled and the caller asks for it. Any other level spawns onBreakFX whatever
        // useParticles is.
        if (breakLevel == BreakLevel.None)
        {// Impact
            if (useParticles && showImpactFX)
            {
                PooledParticleData.SpawnAtBounds(impactBreakFX, bounds);
            }
        }
        else
        {// Destruction
            PooledParticleData.SpawnAtBounds(onBreakFX, bounds);
        }


        // Apply break VFX
        destructibleController.BreakFullRange(lookup.index, breakLevel, radius, force, center);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Bounds GetBounds(in PropStreaming.SpawnData spawnData)
    {
        // The box is centred at boundsCenter added to the spawn position, and the instance's
        // rotation and scale are not applied.
        Bounds bounds = new Bounds(spawnData.position + boundsCenter, boundsSize);
        return bounds;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Interact(PropStreaming.InstanceLookup lookup)
    {
        PropStreaming.InstanceLookup.AssertCanAccess(lookup);

        // The coroutine runs on the backing store because a ScriptableObject cannot start
        // coroutines itself.
        lookup.backingStore.StartCoroutine(DelayedPickup(lookup));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator DelayedPickup(PropStreaming.InstanceLookup lookup)
    {
        yield return new WaitForSeconds(0.2f);
        Pickup(lookup);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Pickup(PropStreaming.InstanceLookup lookup)
    {
        PropStreaming.InstanceLookup.AssertCanAccess(lookup);
        DestructibleController destructibleController = (DestructibleController)lookup.backingStore;

        BreakLevel breakLevel = destructibleController.breakLevels[lookup.index];
        int health = GetCurrentHealth(lookup);
        // Pickup needs the asset to be interactable and the instance either fully broken, or with
        // minBreakStrength at least 0 and current health at most 0.
        if (!interactable ||
            (breakLevel != BreakLevel.Full &&
            !(minBreakStrength >= 0 && health <= 0)))
        {
            Debug.Log("Pickup invalid, can't pick this up");
            return;
        }

        // Award mats!
        if (CollectionTracker.instance != null && CollectionTracker.instance.destructibleCollections.TryGet(out DestructibleCollection masterCollection))
        {
            var matsCollectedDict = masterCollection.ReadDict();
            for (int i = 0; i < rewards.Count; i++)
            {
                DestructibleReward rewardRef = rewards[i];
                // TryGetValue leaves matsCollected at 0 for a new resource name, so the first
                // pickup stores the full quantity.
                matsCollectedDict.TryGetValue(rewardRef.resource.name, out int matsCollected);
                matsCollectedDict[rewardRef.resource.name] = matsCollected + rewardRef.quantity;

                float matsToAward = rewardRef.quantity;
                // A zero or negative quantity still changes the collection count but awards
                // nothing.
                if (matsToAward > 0)
                {
                    if (ResourcesManager.instance.TryGetResourceClass(rewardRef.resource.name, out ResourceClass resourceClass))
                    {
                        // Resources receive a quarter of the quantity as a float: a quantity of 6
                        // adds 1.5, while the collection count records 6.
                        matsToAward *= 0.25f;
                        ResourcesManager.instance.Add(ref resourceClass, matsToAward);
                    }
                    else
                    {
                        Debug.LogWarning("Couldn't get material " + rewardRef.resource.name);
                    }
                }
            }

            // These events fire once per pickup, after all rewards have been processed.
            EventFeedManager.instance.TriggerWhereWeAtEvent();
            PlayerEventHandler.AwardedMaterial?.Invoke();
        }
        else
        {
            Debug.LogWarning("Couldn't save mats - missing destructible collections");
        }
    }
}
