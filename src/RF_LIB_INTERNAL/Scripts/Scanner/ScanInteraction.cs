/*
 * Passes scanning on to the assigned ScanTarget. Without one, scanning reports 0 progress and
 * nothing counts as scanned.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class ScanInteraction : MonoBehaviour, IScannable
{
	[FormerlySerializedAs("recipeFragment")] [SerializeField] public ScanTarget scanTarget;

	public float Scan(bool isScanning)
    {
		if (scanTarget != null)
			return scanTarget.Scan(isScanning);

		return 0f;
    }

	public bool HasAlreadyBeenScanned()
	{
		if (scanTarget != null)
		{
			return scanTarget.alreadyScanned;
		}
		return false;
	}
}
