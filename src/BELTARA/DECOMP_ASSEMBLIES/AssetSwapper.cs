using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

// Token: 0x02000800 RID: 2048
[CreateAssetMenu(fileName = "Asset Swapper", menuName = "Tools/Asset Swapper")]
public class AssetSwapper : ScriptableObject
{
	// Token: 0x04003495 RID: 13461
	[SerializeField]
	public List<AssetSwapper.FindReplacePair> findReplacePairs;

	// Token: 0x02000801 RID: 2049
	[Serializable]
	public class FindReplacePair
	{
		// Token: 0x04003496 RID: 13462
		[Tooltip("For reestablishing prefab references if they disappear for some reason")]
		public bool useReplacePrefabName;

		// Token: 0x04003497 RID: 13463
		[AllowNesting]
		[HideIf("useReplacePrefabName")]
		public GameObject findPrefab;

		// Token: 0x04003498 RID: 13464
		public GameObject replacePrefab;
	}
}
