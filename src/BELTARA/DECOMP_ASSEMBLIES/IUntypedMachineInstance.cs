using UnityEngine;

// Token: 0x02000883 RID: 2179
public interface IUntypedMachineInstance
{
	// Token: 0x17000524 RID: 1316
	// (get) Token: 0x06003980 RID: 14720
	float curEfficiency { get; }

	// Token: 0x06003980 RID: 14720
	void SimUpdate(float dt);

	// Token: 0x06003980 RID: 14720
	int numInventories { get; }

	// Token: 0x06003980 RID: 14720
	GridInfo GetMyGridInfo();

	// Token: 0x06003980 RID: 14720
	void SetMyGridInfo(GridInfo gridInfo);

	// Token: 0x06003980 RID: 14720
	void SetGameObjReference(GameObject obj);

	/// <summary>
	/// rotationIndex 1 yields Vector3.right; each index step turns 90 degrees about Y.
	/// </summary>
	Vector3 forward => Quaternion.Euler(0f, 90f * GetMyGridInfo().rotationIndex, 0f) * Vector3.forward;

	/// <summary>
	/// The default refuses every resource unless an implementer overrides it.
	/// </summary>
	bool CanAcceptResourceFromInserter(int resId)
	{
		return false;
	}

	void OnDestroy(GenericMachineInstanceRef selfRef)
	{
	}
}
