/*
 * Removes a broken voxel at once, or unparents it keeping its world pose and destroys it after
 * selfDestructDelay seconds.
 */
using UnityEngine;

public class TM_BrokenVoxelInstance : MonoBehaviour
{
    public float selfDestructDelay = 6f;

    public void SuicidePill()
    {
        Destroy(gameObject);
    }

    public void DetachBrokenVoxelAndStartSelfDestruct()
    {
        transform.SetParent(null, true);
        Destroy(gameObject, selfDestructDelay);
    }
}
