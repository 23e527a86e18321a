/*
 * Holds inspector data for breakable objects. The abstract Destructible component has a fixed
 * start health and a reward list. The obsolete DestructibleConfig rolls random health and resource
 * stacks for each instance. DestructibleReward equality compares only the resource's unique id, so
 * two rewards of the same resource with different quantities count as equal.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;

#region New
[System.Serializable]
public class DestructibleReward : System.IEquatable<DestructibleReward>
{
	public ResourceInfo resource;
	public int          quantity;

	/// <summary>
	/// Reads other.resource directly, so a null other or a null resource on either side throws;
	/// quantity plays no part.
	/// </summary>
	public bool Equals(DestructibleReward other)
	{
		return other.resource.uniqueId == resource.uniqueId;
	}
}

public abstract class Destructible : MonoBehaviour
{
	[Header("Inspector")]
	[EditInPrefabModeOnly]
	public string displayName;
	[EditInPrefabModeOnly]
	public bool   inspectable;

	[Header("Destructible")]
	[EditInPrefabModeOnly]
	public int minBreakStrength;
	[EditInPrefabModeOnly] 
	[FormerlySerializedAs("minStartHealth")]
	public int startHealth;

    [EditInPrefabModeOnly]
	[SerializeField] public List<DestructibleReward> _rewards;

	/// <summary>
	/// Returns the serialized list object itself, so callers can still change its contents.
	/// </summary>
	public List<DestructibleReward> rewards => _rewards;

	[EditInPrefabModeOnly] public StreamableData streamableProp;

	[EditInPrefabModeOnly][Tooltip("What this material sounds like when walked over or impacted")]
	public SoundType soundType;
}
#endregion

#region Old
[System.Obsolete]
public class DestructibleConfig : MonoBehaviour
{
	[SerializeField] public string displayName;

	[Space(10)]
	[SerializeField] public int minBreakStrength;

	[Space(10)]
	[SerializeField] public int minStartHealth;
	[SerializeField] public int maxStartHealth;

	[Space(10)]
	[SerializeField] public float minVolume;
	[SerializeField] public float maxVolume;

	[SerializeField] public List<ResourceBundle> bundles;

	/// <summary>
	/// For each bundle this makes maxQuantity independent rolls, and each roll adds a stack with
	/// chance probability, so one bundle can yield several stacks. The volume argument lerps
	/// between minVolume and maxVolume to scale quantities.
	/// </summary>
	public Instance GetConfigInstance(float volume)
	{
		var instance = new Instance();
		instance.displayName = displayName;

		instance.resources = new List<ResourceStack>();
		foreach (var bundle in bundles)
		{
			for (var i = 0; i < bundle.maxQuantity; i++)
				if (Random.value <= bundle.probability)
				{
					// Quantity is minQuantity plus a random share of up to twice the amount by
					// which the lerped volume exceeds minQuantity, then clamped to the bundle's
					// range. Example: lerped volume 5, minQuantity 2 and Random.value 0.5 give 2 +
					// (int)(3 × 2 × 0.5) = 5.
					var quantity = bundle.minQuantity
					               + (int)(
						               Mathf.Max(0, Mathf.Lerp(minVolume, maxVolume, volume) - (float)bundle.minQuantity)
						               * 2
						               * Random.value);

					instance.resources.Add(new ResourceStack
					{
						id = bundle.info.uniqueId, count = Mathf.Clamp(quantity, bundle.minQuantity, bundle.maxQuantity)
					});
				}
		}

		// The integer Random.Range excludes its upper bound, so health falls from minStartHealth
		// to maxStartHealth minus one; equal bounds return that value.
		instance.currentHealth = Random.Range(minStartHealth, maxStartHealth);
		instance.maxHealth     = instance.currentHealth;

		return instance;
	}

	public class Instance
	{
		public string             displayName;
		public int                maxHealth;
		public int                currentHealth;
		public List<ResourceStack> resources;
	}

	[System.Serializable]
	public class ResourceBundle
	{
		public ResourceInfo info;
		public int          minQuantity;
		public int          maxQuantity;

		[Range(0f, 1f)] public float probability;
	}
}
#endregion
