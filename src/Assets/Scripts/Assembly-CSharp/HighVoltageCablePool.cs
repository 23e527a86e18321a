/*
 * Scene component that hands out and takes back cable objects through an object pool, and keeps
 * material slots for default, hologram, erase and build looks. Awake stores the component in the
 * static instance, so the pool can only be reached that way after Awake has run, and a later Awake
 * replaces it.
 */
using System.Collections.Generic;
using UnityEngine;

public class HighVoltageCablePool : MonoBehaviour
{
	public Material defaultCableMaterial;
	public Material hologramCableMaterial;
	public Material hologramInvalidCableMaterial;
	public Material hologramEraseCableMaterial;
	public Material hologramDepthMaskMaterial;
	public Material hologramInvalidDepthMaskMaterial;
	public Material buildCableMaterial;
	[Space(10f)]
	public Material defaultPlugMaterial;
	public Material hologramPlugMaterial;
	public Material hologramInvalidPlugMaterial;
	public Material hologramErasePlugMaterial;
	public Material buildPlugMaterial;
	[Space(10f)]
	public static HighVoltageCablePool instance;
	public StreamableHighVoltageCable prefab;
	public ObjectPool highVoltageCablePool;
	public int poolStartSize;
	/// <summary>
	/// Readonly only stops the dictionary field from being reassigned; its entries can still
	/// change.
	/// </summary>
	public readonly System.Collections.Generic.Dictionary<uint, HighVoltageCableHologramData> flaggedHolograms;

	public void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Returns null if the pooled object has no StreamableHighVoltageCable component.
	/// </summary>
	public StreamableHighVoltageCable Request()
	{
		return highVoltageCablePool.GetObject().GetComponent<StreamableHighVoltageCable>();
	}

	/// <summary>
	/// A null cable returns false and leaves the pool alone; otherwise the cable's GameObject goes
	/// back to the pool.
	/// </summary>
	public bool TryRecycle(StreamableHighVoltageCable cable)
	{
		if (cable == null)
		{
			return false;
		}
		highVoltageCablePool.ReturnObject(cable.gameObject);
		return true;
	}
}
