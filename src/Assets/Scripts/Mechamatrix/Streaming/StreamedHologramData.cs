/*
 * Keeps a hologram's wanted position, rotation and scale and mirrors them onto a spawned
 * GameObject go through its transform to. GetNewHologramPreview instantiates prefab under
 * perfHandler and applies the stored pose, and SetTransform stores a new pose and applies it the
 * same way. SetVisible spawns the object on demand before activating or deactivating it.
 * AbandonHologramPreview destroys it and clears the references, and SetupHoloBasedOnInfoBegin
 * adopts an existing root instead of instantiating.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class StreamedHologramData : MonoBehaviour {
    public enum MaterialType {
        Preview,
        Block24,
        Invalid,
        Deconstruct,
        White
    }

    [Flags]
    public enum VisualsFlags {
        None = 0
    }

    public GameObject prefab;
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 scale = Vector3.one;
    public Transform perfHandler;
    public int hologramIndex;
    public GameObject go;
    public Transform to;
    public Component spawnedInstance;
    public VisualsFlags visFlags;
    public bool updateProps;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void GetNewHologramPreview() {
        // Without a prefab nothing spawns and go stays null, so each later SetVisible(true) tries
        // again and still gets nothing.
        if (prefab == null) {
            return;
        }

        go = Instantiate(prefab, perfHandler);
        to = go.transform;
        UpdateMachineDataVisuals();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateMachineDataVisuals() {
        SyncHologramTransform();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void SetTransform(in Vector3 position, in Quaternion rotation, bool smoothHologramFollow = false) {
        this.position = position;
        this.rotation = rotation;
        SyncHologramTransform(smoothHologramFollow);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void SyncHologramTransform(bool smoothTransition = false, bool updateTransform = true) {
        // While to is null (nothing spawned or adopted), the pose is only stored and the next
        // spawn applies it. Scale is written together with the pose.
        if (updateTransform && to != null) {
            to.SetPositionAndRotation(position, rotation);
            to.localScale = scale;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Build() {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual bool BuildLoop(int startTick, int curTick) {
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void AbandonHologramPreview(bool immediatelyRecycle = false) {
        if (go != null) {
            Destroy(go);
        }
        // Destroy takes effect at the end of the frame, so clearing the fields here makes go read
        // as null at once and lets SetVisible(true) spawn a fresh copy.
        go = null;
        to = null;
        spawnedInstance = null;
    }

    public bool visible;
    public Vector3Int dimensions;
    public Vector3 offset;

    public MaterialType materialType;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetVisible(bool isVisible) {
        visible = isVisible;
        // Spawning before SetActive lets the first SetVisible(true) both create and show the
        // object. SetVisible(false) with nothing spawned only records the flag.
        if (isVisible && go == null) {
            GetNewHologramPreview();
        }
        if (go != null) {
            go.SetActive(isVisible);
        }
    }

    public enum SpawnState {
        Spawned,
        WaitingForDespawnGPUI
    }

    public SpawnState state;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupHoloBasedOnInfoBegin(GameObject root, MaterialType type) {
        materialType = type;
        // Takes root as the hologram object instead of instantiating prefab. The stored pose is
        // not applied to it here.
        go = root;
        to = root.transform;
    }
}
