/*
 * Mining tool that casts a ray from the player camera on each swing. On a hit it moves its effects
 * transform to the hit point, facing along the surface normal, and asks the server to hit the
 * voxel just behind that surface. Dig power and tier come from the equipped info cast to
 * PickaxeInfo. Impacts where the target voxel or the one below equals a fixed value send nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pickaxe : Equipment
{
    public string customName;

    [SerializeField] public float range = 0;
    [SerializeField] public Transform effectsXfm;
    [SerializeField] public GameObject decal1;
    [SerializeField] public GameObject decal2;
    [SerializeField] public ParticleSystem impactBurst;
    [SerializeField] public ParticleSystem rubble;
    [SerializeField] public FMODAudioSource impactSoundParams;
    [SerializeField] public FMODAudioSource breakSoundParams;
    
    public float maxRange
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return range;
        }
    }

    /// <summary>
    /// info must be a PickaxeInfo, or this cast and the one in miningTier throw.
    /// </summary>
    public int strength
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ((PickaxeInfo)info).digPower;
        }
    }

    public int miningTier
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return ((PickaxeInfo)info).machineTier;
        }
    }


    /// <summary>
    /// Copied from miningTier by UpdateMineTarget.
    /// </summary>
    public int mineTargetTier;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateMineTarget()
    {
        mineTargetTier = miningTier;
    }

    #region EQUIPMENT_OVERRIDES
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnUpdate()
    {
        
    }

    /// <summary>
    /// Destroys the parent object as well, so the pickaxe must have a parent when it is destroyed.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDestroy() {
        Destroy(transform.parent.gameObject);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnSwing()
    {
        PlayerDigger editVoxels = PlayerDigger.instance;

        // The ray starts at the player camera, is limited to maxRange and uses the interaction
        // layer mask.
        Vector3 voxCoord = Player.instance.cam.transform.position;

        if(Physics.Raycast(voxCoord, Player.instance.cam.transform.forward, out RaycastHit hit, maxRange, Player.instance.interaction.defaultMask))
        {

            effectsXfm.position = hit.point;
            effectsXfm.rotation = Quaternion.LookRotation(hit.normal);
            OnImpact();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnImpact()
    {
        // Steps half a unit back along the normal so the point falls inside the hit voxel: a hit
        // at (3.0, 5.0, 2.4) on an upward face becomes (3.0, 4.5, 2.4), then cell (3, 4, 2).
        Vector3Int coord = Vector3Int.FloorToInt(effectsXfm.position - effectsXfm.forward * 0.5f);
        if (HitWater(coord))
        {
            return;
        }
        GeneralSimManager.instance.SendMessageToServerFromClient(new HitVoxelAction
        {
            actionType = NetworkAction.NetworkActionType.HitVoxel,
            info = new HitVoxelInfo { coord = coord, digPower = strength, miningTier = miningTier }
        });
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool HitWater(Vector3Int coord) {
        // True when the voxel at coord or the one below it reads 134, which makes OnImpact return
        // before sending.
        return VoxelManager.instance.GetVoxel(coord) == 134 || VoxelManager.instance.GetVoxel(coord - Vector3Int.up) == 134;
    }

    /// <summary>
    /// Ignores pos and plays the rubble system wherever it already is.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ShowRubbleSpawn(Vector3 pos) {
        ParticleSystem.ShapeModule psm = rubble.shape;

        rubble.Play();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IEnumerator DelayedRubbleSpawn() {
        // Waits digPower / 50 seconds, so a dig power of 25 gives 0.5 s.
        yield return new WaitForSeconds(strength / 50f);

        ShowRubbleSpawn(new Vector3Int(0, 0, 0));
    }
    #endregion
}
