/*
 * Component that enables itself only when its assigned unlock has the given unique id.
 */
using UnityEngine;

public class AnimatedUnlockSprite : MonoBehaviour
{
	public Unlock animatedUnlock;

	public bool TrySetAnimatedSprite(int unlockId)
	{
		base.enabled = this.animatedUnlock != null && this.animatedUnlock.uniqueId == unlockId;
		return base.enabled;
	}
}
