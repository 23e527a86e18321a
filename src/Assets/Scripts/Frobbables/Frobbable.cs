/*
 * Represents one streamed prop the player can interact with. Its collider setters cache the last
 * center, size, radius, height and direction, so unchanged values skip writing to the Unity
 * colliders. Interact takes one of two routes. Props flagged onMineDestroyHideUnhide are mined
 * away: the host or single-player game gives the removal a new sim ID and records it for saving,
 * while a client removes its copy locally and asks the host. Other props give up their resource,
 * straight into the inventory when the item is discovered and fits, or else as a flying pickup.
 * interactable and showHudPrompt both require that metadata denies neither SDF nor frobbable
 * queries.
 */
using Mirror;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Assertions;

public class Frobbable : MonoBehaviour, IInteractable
{
    [System.NonSerialized] public StreamableData streamData;
    /// <summary>
    /// Freed in Interact after its rendering conditions are copied.
    /// </summary>
    [System.NonSerialized] public PropStreaming.InstanceLookup lookup;

    public int currentLayer;
    /// <summary>
    /// Shared by all three SetSettings overloads, so a change of collider type compares against the
    /// center last written by any of them.
    /// </summary>
    public Vector3 currentCenter;
    public Vector3 currentSize;
    public float currentRadius;
    public float currentHeight;
    public int currentDirection;
    public BoxCollider boxCollider;
    public SphereCollider sphereCollider;
    public CapsuleCollider capsuleCollider;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetLayer(int newLayer)
    {
        gameObject.layer = newLayer;
        currentLayer = newLayer;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetSettings(in Vector3 center, in Vector3 size)
    {
        // Unity's Vector3 == allows tiny differences, so near-equal values also skip the write.
        if (size == currentSize && currentCenter == center)
        {
            return;
        }

        boxCollider.center = center;
        boxCollider.size = size;
        currentCenter = center;
        currentSize = size;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetSettings(in Vector3 center, in float radius)
    {
        if (Mathf.Approximately(radius, currentRadius) && currentCenter == center)
        {
            return;
        }

        sphereCollider.center = center;
        sphereCollider.radius = radius;
        currentCenter = center;
        currentRadius = radius;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetSettings(in Vector3 center, in float radius, in float height, in int direction)
    {
        if (Mathf.Approximately(radius, currentRadius) && Mathf.Approximately(height, currentHeight) &&
            direction == currentDirection && currentCenter == center)
        {
            return;
        }

        capsuleCollider.center = center;
        capsuleCollider.radius = radius;
        capsuleCollider.height = height;
        capsuleCollider.direction = direction;

        currentCenter = center;
        currentRadius = radius;
        currentHeight = height;
        currentDirection = direction;
    }

    /// <summary>
    /// Looks up StreamableInstance on every read and throws if the component is missing.
    /// </summary>
    public StreamID StreamID => GetComponent<StreamableInstance>().serverStreamID;

    public GenericMachineInstanceRef myMachineRef
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return new GenericMachineInstanceRef(StreamID.ToInstanceID());
        }
    }

    public string interactButtonPromptOverride
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (streamData.metaData.denySdfQuery || streamData.metaData.denyFrobbableQuery)
            {
                return null;
            }

            return null;
        }
    }

    public bool interactable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get 
        {
            return !streamData.metaData.denySdfQuery && !streamData.metaData.denyFrobbableQuery;
        }
    }

    public bool showHudPrompt
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return !streamData.metaData.denySdfQuery && !streamData.metaData.denyFrobbableQuery;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Interact()
    {
        var settings = BuildingManager.instance.globalFrobbableData;
        var inventory = MachineManager.instance.inventory;

        if (streamData.metaData.onMineDestroyHideUnhide)
        {
            // Defaults are used when the lookup has no backing store; otherwise the conditions are
            // copied before Free.
            ULongData.RenderingCondition renderCondition = ULongData.ZeroRenderingCondition;
            ULongData emissiveCondition = ULongData.ZeroRenderingCondition;
            if (lookup.backingStore != null)
            {
                renderCondition = lookup.renderingCondition;
                emissiveCondition = lookup.emissiveCondition;
                lookup.Free();
            }

            var streamable = GetComponent<StreamableInstance>();
            // Difficulty scales with prop size: size 2 gives 600, and 300 goes into the consumed
            // data.
            var difficulty = 300f * streamData.metaData.size;
            if (streamable.mpPropConsumedData == null)
            {
                streamable.mpPropConsumedData = new MpPropConsumedData();
            }
            streamable.mpPropConsumedData.Update(difficulty * .5f, MpPropConsumedData.HudEffect.Mining);

            var sim = GeneralSimManager.instance;
            if (WorldInfo.isSinglePlayer || WorldInfo.isServer)
            {
                var streamID = streamable.serverStreamID;
                // A new sim ID is taken for the removal record before the prop's old ID is
                // released.
                var simID = sim.AddSimID();
                var instance = new PropStreaming.InstanceLookup();
                instance.index = streamable.mapIndex;
                instance.packedTransform = streamData.packedTransform;
                instance.prefabId = streamData.metaData.prefabId;
                instance.stripping = streamData.metaData.DoStripping ? streamable.currentStripping : -1;
                instance.renderingCondition = renderCondition;
                instance.emissiveCondition = emissiveCondition;
                instance.streamID = streamID;
                instance.simID = simID;
                sim.RemoveSimID(streamable);

                StreamableRemovalServerInfo.remoteClientRemovedProps[streamable.mapIndex] = instance;
                // A dedicated server also records the removal for clients and broadcasts it to all
                // of them with target -1.
                if (WorldInfo.isDedicatedServer)
                {
                    StreamableRemovalServerInfo.serverRemovedPropIndices.Add(streamable.mapIndex);
                    StreamableRemovalServerInfo.clientFoundFrobbableProps[streamable.mapIndex] = instance;
                    GeneralSimManager.instance.SendMessageToClientFromServer(-1, instance.CreatePackMessage());
                }

                // The removal is recorded in the save on both host and single-player paths.
                SaveState.instance.MarkPropDestroyed(instance);

                if (WorldInfo.isSinglePlayer)
                {
                    PropStreaming.FrobbableProp frobable = new PropStreaming.FrobbableProp();
                    frobable.isStreamerControlled = !WorldInfo.isMultiplayer;
                    frobable.rotation = streamData._rotation;
                    frobable.position = streamData._position;
                    
                    StreamableRemovalServerInfo.localClientFrobedProps[streamable.mapIndex] = streamable;

                    frobable.lookup = streamable.streamLookup;
                    frobable.frobbableIndex = streamable.mapIndex;
                    frobable.packedData = streamData;
                    frobable.mapIndex = streamable.mapIndex;
                    frobable.currentDifficulty = difficulty;
                    frobable.currentLayer = currentLayer;
                    frobable.streamID = streamable.serverStreamID;
                    frobable.simID = simID;
                    BiomeSampler.EditingChunk(frobable.position, frobable.position, false);

                    // Appending puts the entry at index simID only when simID equals Count, e.g.
                    // Count 5 and simID 5; a smaller ID overwrites.
                    if (sim.simIDsToInstancesLocal.Count <= simID)
                    {
                        sim.simIDsToInstancesLocal.Add(streamable);
                    }
                    else
                    {
                        sim.simIDsToInstancesLocal[simID] = streamable;
                    }

                    StreamableRemovalServerInfo.serverRemovedPropIndices.Add(streamable.mapIndex);
                    frobable.nextTimeInSeconds = 0;
                }
            }
            else
            {
                // A client reuses its stream lookup if it has one, and otherwise builds one
                // stamped with local time.
                var instance = streamable.streamLookup ?? new PropStreaming.InstanceLookup
                {
                    index = streamable.mapIndex,
                    packedTransform = streamData.packedTransform,
                    prefabId = streamData.metaData.prefabId,
                    stripping = streamData.metaData.DoStripping ? streamable.currentStripping : -1,
                    lastHitInSeconds = Time.timeSinceLevelLoadAsDouble,  // Locally set
                };
                instance.renderingCondition = renderCondition;
                instance.emissiveCondition = emissiveCondition;
                // The coroutine sends a reliable destruction request to the host in its callback,
                // and the local-removal delegate disables the prop and releases its sim ID.
                GameManager.instance.StartCoroutine(StreamableRemovalServerInfo.RunRemoveLocalCachedProp(instance,
                    delegate // Callback
                    {
                        var message = new ClientPackets.MineableDestructionRequestToHost(instance.index, instance.cachedAsset, instance.stripping, instance.repId);
                        NetworkClient.Send(message, Channels.Reliable);
                        StreamableRemovalServerInfo.clientFoundFrobbableProps[streamable.mapIndex] = instance;
                    }, 
                    delegate // onLocalRemove
                    {
                        streamable.enabled = false;
                        GeneralSimManager.instance.RemoveSimID(streamable);

                        BiomeSampler.EditingChunk(streamData._position, streamData._position, false);
                        StreamableRemovalServerInfo.localClientFrobedProps[streamable.mapIndex] = streamable;
                    }));

            }
            // Mined props never reach the resource pickup below.
            return;
        }

        if (MachineManager.instance._inventoryEnabledState == 0)
        {
            // With the inventory disabled nothing is collected; only a building-debug server marks
            // the prop destroyed.
            if(BuildingManager.instance.buildingDebug && WorldInfo.isServer)
            {
                SaveState.instance.MarkPropDestroyed(lookup);
            }

            return;
        }

        var gotYet = false;
        if(Player.instance.crafting.isDiscovered(settings))
        {
            if (!BuildingManager.instance.buildingDebug)
            {
                // A discovered item goes straight into the inventory only if there is room and
                // extraction succeeds, and it carries the prop's multiplayer ids.
                if (inventory.CanAddResources(settings.uniqueId))
                {
                    var result = inventory.TryExtractItem(settings);
                    if (result is ExtractResult.Success success)
                    {
                        var newIdx = success.success.resultIndex;
                        InventoryItemData.MultiplayerData mpData = new InventoryItemData.MultiplayerData();
                        inventory.SetSizeData(0.25f, settings.itemWidth, settings.itemLength, 0f, 0f, ref mpData);
                        mpData.serverLinkedInventoryId = streamData.metaData.mpServerNetId;
                        mpData.index = streamData.metaData.mpPropNetLookupIndex;
                        mpData.prefabType = streamData.metaData.prefabId;
                        inventory.SetItem(newIdx, settings.uniqueId, 1, mpData, false, true);
                        inventory.SetRandomData(newIdx, UnityEngine.Random.Range(0, uint.MaxValue));
                        Player.instance.inventory._initialItemFill[newIdx] = true;

                        InventoryHud.instance.needsSlotRebuild = true;
                        InventoryHud.instance.needsSortSlot = true;

                        Player.instance.crafting.lastItemEquipped = null;
                        Player.instance.crafting.CheckForUnlocks();

                        gotYet = true;
                    }
                }
            }
            else
            {
                // In building debug a discovered item counts as collected without touching the
                // inventory.
                gotYet = true;
            }
        }

        // Anything not collected directly, with a nonzero quantity, spawns a flying pickup
        // configured from the global frobbable settings.
        if(!gotYet && streamData.metaData.resourceQuantity != 0)
        {
            UberPhysics.FlyingObject flyingObject = UberPhysics.FlyingObject.RequestFromPool();
            flyingObject.isPickup = true;
            flyingObject.mpServerNetId = streamData.metaData.mpServerNetId;
            flyingObject.newFlyingObjectEffect.spaceY = settings.spaceOnPickupY;
            flyingObject.newFlyingObjectEffect.spaceXZ = settings.spaceOnPickupXZ;
            flyingObject.newFlyingObjectEffect.explosionForce = settings.explosionForce;
            flyingObject.newFlyingObjectEffect.explosionForceRandomness = settings.explosionForceRandomness;
            flyingObject.newFlyingObjectEffect.upForce = settings.upForce;
            flyingObject.newFlyingObjectEffect.upForceRandomness = settings.upForceRandomness;
            flyingObject.newFlyingObjectEffect.rotationSpeed = settings.rotationSpeed;
            flyingObject.newFlyingObjectEffect.rotationSpeedRandomness = settings.rotationSpeedRandomness;
            flyingObject.newFlyingObjectEffect.maxFlyingTime = settings.maxFlyingTime;
            flyingObject.newFlyingObjectEffect.delayedPickupTime = settings.delayedPickupTime;
            flyingObject.newFlyingObjectEffect.delayedPickupFlyingTime = settings.delayedPickupFlyingTime;
            flyingObject.newFlyingObjectEffect.animDataAsset = settings.animData;
            flyingObject.gameObject.transform.position = transform.position;
            var sign = Math.Sign(streamData.metaData.resourceQuantity);
            // Only the sign of the prop's quantity carries over; the magnitude is fixed.
            flyingObject.currentResourceQuantity = uint.MaxValue * 0.25f * sign;
            flyingObject.frobForce = 1f;
            flyingObject.oreType = settings.uniqueId;
            flyingObject.CreateFlyingObject();
        }

        // Zeroing the quantity stops a repeat interaction from spawning another flying pickup.
        streamData._metaData.resourceQuantity = 0;
    }
}
