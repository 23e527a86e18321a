/*
 * Holds the per-shape visual state of a conveyor belt: its scroll speed on child renderers, its
 * transform, and its link to the hologram preview and build effect systems. Configure sets the
 * pose and then the speed before registering a hologram, so the fallback matrix is read from the
 * new transform. The hologram getters return cached values while a preview is active and fall back
 * to the live transform or a white material otherwise. AbandonHologramPreview and
 * SyncHologramTransform hand the preview back to HologramPreviewManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BeltShapeVisuals : MonoBehaviour, IHologramRenderable
{
	public ConveyorDefinition type;
	public ConveyorInstance.BeltShape beltShape;
	public PooledBuildEffectData buildEffectData;
	public HologramPreviewData hologramData;
	public List<GpuiPrefabSettings> gpuiSettings;

	public MaterialPropertyBlock buildEffectPropBlock;
	[NonSerialized] public ConveyorVisuals assignedVisuals;

	[Space(10)]
	public bool useScrollBelt = false;
	[NonSerialized] public float cachedMaterialSpeed;

	[NonSerialized] public bool hasBuildEffect = false;
	[NonSerialized] public bool hasHologramPreview = false;
	[NonSerialized] public PoolableBuildEffect currentBuildEffect = default;

	[NonSerialized] public Vector3 currentHologramPosition = default;
	[NonSerialized] public Quaternion currentHologramRotation = default;

	[NonSerialized] public Matrix4x4 currentHologramTRSMatrix = default;
	[NonSerialized] public StreamedHologramData.MaterialType currentMaterialType = default;
	public PoolableBuildEffect.BuildEffectPropBlockData emptyPropBlockData = default;

	public Vector3 lastPosition;
	public Quaternion lastRotation;

	/// <summary>
	/// Only direct children are visited; each gets a new block holding just _EffectSpeed, which
	/// replaces any block already set on that renderer.
	/// </summary>
	public void SetMaterialSpeed(float speed)
    {
		foreach (Transform child in transform)
		{
			var matPropBlock = new MaterialPropertyBlock();

			matPropBlock.SetFloat("_EffectSpeed", speed);

			if(child.TryGetComponent<SkinnedMeshRenderer>(out var skinnedMeshRenderer))
            {
				skinnedMeshRenderer.SetPropertyBlock(matPropBlock);
			}
			if (child.TryGetComponent<MeshRenderer>(out var meshRenderer))
			{
				meshRenderer.SetPropertyBlock(matPropBlock);
			}
		}
	}

	public void CopyBeltVisualSettings(BeltShapeVisuals other)
	{
		if (other == null) 
			return;

		useScrollBelt = other.useScrollBelt;
	}

	public void Configure(Vector3 pos, Quaternion rot, float speed)
    {
		SetTransform(pos, rot);
		cachedMaterialSpeed = speed;
		SetMaterialSpeed(speed);
		// Must run after SetTransform, because without an active preview the matrix is built from
		// the current transform.
		GetHologramTRSMatrix(out var hologramMatrix);

		HologramPreviewManager.CreateHologramPreview(hologramMatrix, this);
	}

    public void GetHologramTRSMatrix(out Matrix4x4 matrix)
    {
		if(hasHologramPreview)
        {
			matrix = currentHologramTRSMatrix;
			return;
		}

		matrix = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
	}

	public void GetHologramMaterial(out StreamedHologramData.MaterialType material)
	{
		if (hasHologramPreview)
		{
			material = currentMaterialType;
			return;
		}

		material = StreamedHologramData.MaterialType.White;
	}

	/// <summary>
	/// Falls back to emptyPropBlockData when no definition or break effect is assigned.
	/// </summary>
	public void GetBuildEffectPropBlockData(out PoolableBuildEffect.BuildEffectPropBlockData data)
    {
		if (type == null || type.breakEffect == null)
		{
			data = emptyPropBlockData;
			return;
		}
		type.breakEffect.GetPropBlockData(out data);
	}

	/// <summary>
	/// Only acts while a preview is active; the build effect preview is also completed when a
	/// current build effect exists.
	/// </summary>
	public void AbandonHologramPreview(bool immediatelyRecycle = false)
	{
		if(hasHologramPreview)
        {
			if (HologramPreviewManager.instance != null)
				HologramPreviewManager.instance.CompleteHologramPreview(currentHologramTRSMatrix, this, immediatelyRecycle);

			if (currentBuildEffect != default && HologramPreviewManager.instance != null)
				HologramPreviewManager.instance.CompleteBuildEffectPreview(currentHologramTRSMatrix, this, immediatelyRecycle);

			hasHologramPreview = false;
		}
	}

	public void SetTransform(Vector3 position, Quaternion rotation)
	{
		transform.position = position;
		transform.rotation = rotation;
	}

	/// <summary>
	/// Leaves hasHologramPreview unchanged and always asks for immediate recycling.
	/// </summary>
	public void SyncHologramTransform(bool updateTransform = true)
	{
		if (updateTransform)
			SetTransform(currentHologramPosition, currentHologramRotation);

		transform.gameObject.SetActive(true);
		HologramPreviewManager.instance.CompleteHologramPreview(currentHologramTRSMatrix, this, true);
	}
}
