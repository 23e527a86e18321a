using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Voxeland5;
using UnityEngine;
using Boxophobic.TheVegetationEngine.QuadTreeTerrain;
using System.Linq;

// This component manages triggering digging and filling voxels in the surrounding Voxel scene
public class PlayerDigger : MonoBehaviour
{
    /// <summary>
    /// A default instance has null collections. Every entry point calls Init before writing, and
    /// the struct is passed by ref so results reach the caller.
    /// </summary>
    public struct DigResultInfo
    {
        public Dictionary<ResourceInfo, int> resourceCounts;
        public List<Vector3Int> coordsModified;
        public HashSet<PropStreaming.InstanceLookup> propsModified;
        public bool hitProtectedVoxel;
        public ItemInstance instance;
        public Vector3 pos;
        public bool eject;
        public bool yeet;
        public bool banked;
        public int itemType;
        public int itemState;
        public bool sendUpdate;
        public int itemID;
        public float durability;
        public int powerGrid;

        /// <summary>
        /// Resets only the collections and the protected flag; the other fields keep whatever the
        /// caller set.
        /// </summary>
        public void Init()
        {
            resourceCounts = new Dictionary<ResourceInfo, int>();
            coordsModified = new List<Vector3Int>();
            propsModified = new HashSet<PropStreaming.InstanceLookup>();
            hitProtectedVoxel = false;
        }
    }

    public VoxelMaterial playerFillMaterial;

    // We track previously dug voxels hits so that you can use a weaker pickaxe in combination with the  pickaxe
    public Dictionary<Vector3Int, PartiallyDugVoxel> partialDigs = new Dictionary<Vector3Int, PartiallyDugVoxel>();

    /// <summary>
    /// Null when GameManager.instance is missing or destroyed.
    /// </summary>
    public static PlayerDigger instance => GameManager.instance ? GameManager.instance.playerDigger : null;

    /// <summary>
    /// Material indexes are 1-based, with 0 meaning air, hence the minus one. Only the first biome
    /// is consulted.
    /// </summary>
    public static int GetStartIntegrity(VoxelMaterial material, Vector3Int coord)
    {
        var guid = VoxelandManager.instance.biomes[0].materials[material.indexNumForDigDestroyEffects - 1].guid;
        return ProceduralWeather.VoxelPlantEffects.GetVoxelIntegrity(material.indexNumForDigDestroyEffects, guid, coord);
    }

    /// <summary>
    /// Progress on a voxel that has been hit but not broken, kept in partialDigs by coordinate.
    /// </summary>
    public class PartiallyDugVoxel
    {
        public int currentIntegrity;
        public int originalIntegrity;
        public VoxelMaterial voxType;
    }

    /// <summary>
    /// Perform an action that will effect the voxels around the player within the spherical area.
    /// </summary>
    public bool DigArea(Vector3 targetPos, int diameter, bool isSphere, int digPower, int miningTier, bool trackResources, ref DigResultInfo digResultInfo, bool canMineOre = false)
    {
        return DigOrFillArea(targetPos, diameter, isSphere, VoxelActionType.Dig, digPower, miningTier, trackResources, ref digResultInfo, canMineOre, null);
    }
    public bool DigRange(Vector3Int min, Vector3Int max, int digPower, int miningTier, bool canMineOre, bool trackResources, ref DigResultInfo digResultInfo)
    {
        return DigOrFillRange(min, max, VoxelActionType.Dig, digPower, miningTier, trackResources, canMineOre, true, ref digResultInfo);
    }

    /// <summary>
    /// Perform an action that will effect the voxels around the player within the spherical area.
    /// Filling will succeed where there is not any solid matter, digging will occur where there is
    /// only solid material.
    /// </summary>
    public bool FillArea(Vector3 targetPos, int diameter, bool isSphere, ref DigResultInfo digResultInfo, VoxelMaterial voxelMaterial = null)
    {
        // Tracking is off, so fills made through here never debit resources.
        return DigOrFillArea(targetPos, diameter, isSphere, VoxelActionType.Add, 2147483640, int.MaxValue, false, ref digResultInfo, false, voxelMaterial);
    }

    public bool SmoothArea(Vector3 targetPos, int diameter, bool isSphere, ref DigResultInfo digResultInfo)
    {
        return SmoothAction(targetPos, diameter, isSphere, ref digResultInfo);
    }

    /// <summary>
    /// Perform an Action that will effect the voxels around the player within the spherical area.
    /// </summary>
    public bool DigOrFillArea(Vector3 targetPos, int diameter, bool isSphere, VoxelActionType mode, int digPower, int miningTier, bool trackResources, ref DigResultInfo digResultInfo, bool canMineOre, VoxelMaterial voxelMaterial = null)
    {
        if (voxelMaterial == null)
            voxelMaterial = playerFillMaterial;
        float magnitude = GetShapeDimensions(targetPos, diameter, isSphere, out var centerPt, out var overallMin, out var overallMax) / 2;

        // The fill path of DoVoxOperation uses playerFillMaterial, so the requested material is
        // swapped in for this call. The finally block restores the old material even if the range
        // operation throws.
        VoxelMaterial previousFillMaterial = playerFillMaterial;
        playerFillMaterial = voxelMaterial;
        try
        {
            return DigOrFillRange(
                overallMin,
                overallMax,
                mode,
                digPower,
                miningTier,
                trackResources,
                canMineOre,
                true,
                ref digResultInfo);
        }
        finally
        {
            playerFillMaterial = previousFillMaterial;
        }
    }

    /// <summary>
    /// Performs a create, destory, dig action.
    /// </summary>
    public bool DigOrFillRange(Vector3Int overallMin, Vector3Int overallMax, VoxelActionType mode, int digPower, int miningTier, bool trackResources, bool canMineOre, bool destroyDestructibles, ref DigResultInfo digResultInfo)
    {
        // Clear any leftover resources
        digResultInfo.Init();

        Voxeland v = VoxelandManager.instance.voxeland;
        BiomeDefinition b = VoxelandManager.instance.biomes[0];

        // Bounds are inclusive at both ends: min 2 and max 4 visit 3 voxels per axis.
        for (int vx = overallMin.x; vx <= overallMax.x; vx++)
            for (int vy = overallMin.y; vy <= overallMax.y; vy++)
                for (int vz = overallMin.z; vz <= overallMax.z; vz++)
                {
                    // Any mode other than Dig fills. Fill ids are passed as 0, which selects
                    // playerFillMaterial.
                    DoVoxOperation(mode==VoxelActionType.Dig, new Vector3Int(vx, vy, vz), vx, vy, vz, b, ref v.mat, 0, 0, digPower, miningTier, trackResources, canMineOre,
                        ref digResultInfo.resourceCounts, out bool voxIsProteced);
                    if (voxIsProteced)
                        digResultInfo.hitProtectedVoxel = true;
                }
        // One rebuild after all writes, covering only the xz rectangle.
        v.Rebuild(overallMin.x, overallMin.z, overallMax.x, overallMax.z);
        // Only the two box corners are recorded, not each changed voxel.
        digResultInfo.coordsModified.Add(overallMin);
        digResultInfo.coordsModified.Add(overallMax);

        if (destroyDestructibles)
        {
            DestroyDestructiblesInArea(overallMin, overallMax, false, digPower, false);
        }

        // True only when some resource entry was recorded. Untracked digs and fills return false
        // even when voxels changed.
        return digResultInfo.resourceCounts.Count > 0;
    }

    /// <summary>
    /// Flatten all the voxels in a given radius to the height of the voxel directly beneath the given position
    /// </summary>
    public bool FlattenAction(Vector3 targetPos, int diameter, int height, bool isCylinder, ref DigResultInfo digResultInfo, int digPower = 1, int miningTier = -1, bool trackResources = true, bool destroyDestructibles = true)
    {
        // Clear any leftover resources
        digResultInfo.Init();

        // Get info
        VoxelMaterial fillMaterial = playerFillMaterial;
        // Flatten only digs: every voxel passed on is cleared and none are added.
        GetShapeDimensions(targetPos, diameter, isCylinder, out var centerPt, out var overallMin, out var overallMax, height);
        int radSquared;
        if (isCylinder)
        {
            radSquared = ((diameter - 1) / 2) * ((diameter - 1) / 2);
        }
        else
        {
            radSquared = 0; // For box, not cylinder
        }

        Voxeland v = VoxelandManager.instance.voxeland;
        BiomeDefinition b = VoxelandManager.instance.biomes[0];

        // Ask for saves during the half tick timeframe
        VoxelandManager.instance.localMiscManager.RequestSave(overallMin.x, overallMin.z, overallMax.x, overallMax.z);

        // Indexed by a voxel's material byte; flagged materials are left untouched.
        bool[] cannotFill = VoxelandManager.instance.localMiscManager.cannotFill;
        byte defaultFillVal = 2;

        // Generate a set of voxels to fill and a set of voxels to dig
        bool madeAnyChanges = false;
        bool didDigChange = false;

        // The frame manager is paused just below and unpaused after the loop, so every path
        // through the loop must reach the unpause.
        ChunkPreBake[] chunkPreBakes =
            VoxelandManager.instance.matSamples2dList;
        // Don't forget to pause and unpause! We did decide to continue using
        // the storing into our own dictionary, because we needed to handle cached resources.
        v.PauseFrameManager(true);
        for (int i = 0; i < chunkPreBakes.Length; ++i)
        {
            ChunkPreBake chunkPreBake = chunkPreBakes[i];

            // Overlap is tested on x and z only, so every chunk stacked in y over the box is
            // visited.
            if (overallMax.z >= chunkPreBake.min.z && overallMin.z <= chunkPreBake.max.z &&
                    overallMax.x >= chunkPreBake.min.x && overallMin.x <= chunkPreBake.max.x)
            {
                FlattenHelper(chunkPreBake.id, overallMin, overallMax, centerPt, defaultFillVal, isCylinder, radSquared, 
                chunkPreBake.centerPt.x, chunkPreBake.centerPt.y, chunkPreBake.centerPt.z, ref digResultInfo, digPower,
                    miningTier, trackResources, fillMaterial, cannotFill, ref madeAnyChanges, v, b, ref didDigChange);
            }
        }
        v.PauseFrameManager(false);

        // Apply the changes, if any
        if (didDigChange)
        {
            Debug.Log($"minX: {overallMin.x}, minZ: {overallMin.z}, maxX: {overallMax.x}, maxZ: {overallMax.z}");
            v.Rebuild(overallMin.x, overallMin.z, overallMax.x, overallMax.z);
        }

        digResultInfo.coordsModified.Add(overallMin);
        digResultInfo.coordsModified.Add(overallMax);

        if (destroyDestructibles)
        {
            DestroyDestructiblesInArea(overallMin, overallMax, false, digPower, false);
        }

        return digResultInfo.resourceCounts.Count > 0;
    }


    // There are two seperate helpers here
    // That may not be necessary. This is because there were two different seperate
    // locations of values. One is inside chunkInfo, while the other one is inside
    // prebake. 99% sure they are the same values. Potentially this function could be improved,
    // I build my foundations on a previous version to
    // when this function didn't use prebakes and got the values from the chunkInfo for overallMin.xy
    // and used the chunk's values for vx vy vx. currently a lot of these values are unused, as there are
    // currently no fluctations on the heigh

    // vx vy vz used to get chunkInfo.centerPt
    public void FlattenHelper2(int topChunkId, int bottomChunkId, in Vector3Int overallMin, in Vector3Int overallMax, in Vector3Int centerPt, byte defaultFillVal, bool isCylinder,
        int radSquared, int vx, int vy, int vz, ref DigResultInfo digResultInfo, int digPower, int miningTier, bool trackResources, in VoxelMaterial fillMaterial,
        in bool[] cannotFill, ref bool madeAnyChanges, Voxeland v, BiomeDefinition b, ref bool didDigChange)
    {
        ref VoxelChunkInfo chunkInfo = ref v.chunks[topChunkId];



        // We will set the maximum chunk around this chunk of terrain to 
        int maxVy = overallMax.y;
        if (vy > v.chunkSize)
        {
            int yOffset = (vy - v.chunkSize - 1);
            maxVy -= yOffset;
        }

        for (int vvx = vx; vvx < vx + v.chunkSize; vvx++)
        {
            // Left and Right for our terrain. Set to -1 to stop from rounding errors to over run
            if (centerPt.x < v.sizeX * v.chunkSize - 1 )
            {
                if (vvx > overallMax.x)
                {
                    break;
                }
            }
            for (int vvy = vy; vvy < vy + v.chunkSize; vvy++)
            {
                if (vvy > maxVy)
                {
                    break;
                }
                for (int vvz = vz; vvz < vz + v.chunkSize; vvz++)
                {
                    // Front and Back for our terrain. Set to -1 to stop from rounding errors to over run
                    if (centerPt.z < v.sizeZ * v.chunkSize - 1)
                    {
                        if (vvz > overallMax.z)
                        {
                            break;
                        }
                    }


                    // We will not need to flatted where we do not have information (voxel wise) for this
                    if (v.mat.Data[vvx, vvy, vvz] == 0)
                    {
                        continue;
                    }

                    Vector3Int coords = new Vector3Int(vvx, vvy, vvz);

                    // Height differences are currently not being worried about,
                    // forExample after stumbling across weird rising terrain
                    if (centerPt.y > v.sizeY * v.chunkSize - 1000)
                    {
                        continue;
                    }

                    // We clamp our min height to be at least 1 our of our box, mainly for
                    // failsafing. In the future this maybe could be acitivly improved
                    if (coords.y < 1)
                    {
                        coords.y = 1;
                    }

                    if (cannotFill[v.mat.Data[vvx, vvy, vvz]])
                    {
                        continue;
                    }
                    
                    // If our chunkInfo min (overall min x and z) is exaclty the same as what we found in our flatten action
                    // we can use our pre known heights to further improve our system.
                    // We will make sure the coord is still up to where
                    // we expect it to be rather then some rounding due to how Voxeland
                    // seems to share values between chunks
                    if (chunkInfo.Min.x == overallMin.x && chunkInfo.Min.z == overallMin.z)
                    {
                        while(coords.y > overallMin.y + chunkInfo.centerPt.y - 1)
                        {
                            --coords.y;
                        }
                        if (coords.y < 1)
                        {
                            coords.y = 1;
                        }
                    }


                    DoVoxOperation(true, coords, vvx, vvy, vvz, b, ref v.mat, 0, 0, digPower, miningTier, trackResources, true,
                        ref digResultInfo.resourceCounts, out bool voxelIsProtected);
                    if (voxelIsProtected)
                    {
                        digResultInfo.hitProtectedVoxel = true;
                    }
                    else
                    {
                        didDigChange = true;
                    }
                    madeAnyChanges = true;
                }
            }
        }
    }


    // vx vy vz used to get chunkInfo.centerPt
    public void FlattenHelper(int chunkId, in Vector3Int overallMin, in Vector3Int overallMax, in Vector3Int centerPt, byte defaultFillVal, bool isCylinder,
        int radSquared, int vx, int vy, int vz, ref DigResultInfo digResultInfo, int digPower, int miningTier, bool trackResources, in VoxelMaterial fillMaterial,
        in bool[] cannotFill, ref bool madeAnyChanges, Voxeland v, BiomeDefinition b, ref bool didDigChange)
    {
        // Visits only the part of this chunk inside the box. Each loop starts at the later of the
        // chunk origin and the box minimum, and breaks once past the box maximum.
        ref VoxelChunkInfo chunkInfo = ref v.chunks[chunkId];



        // We will set the maximum chunk around this chunk of terrain to 
        int maxVy = overallMax.y;
        // With chunkSize 16 and vy 32, yOffset is 15, so the y limit drops by 15.
        if (vy > v.chunkSize)
        {
            int yOffset = (vy - v.chunkSize - 1);
            maxVy -= yOffset;
        }

        for (int vvx = Mathf.Max(vx, overallMin.x); vvx < vx + v.chunkSize; vvx++)
        {
            // Left and Right for our terrain. Set to -1 to stop from rounding errors to over run
            if (centerPt.x < v.sizeX * v.chunkSize - 1 )
            {
                // This x clip applies only while centerPt.x is below sizeX * chunkSize - 1.
                // Otherwise the loop runs to the end of the chunk.
                if (vvx > overallMax.x)
                {
                    break;
                }
            }
            for (int vvy = Mathf.Max(vy, overallMin.y); vvy < vy + v.chunkSize; vvy++)
            {
                if (vvy > maxVy)
                {
                    break;
                }
                for (int vvz = Mathf.Max(vz, overallMin.z); vvz < vz + v.chunkSize; vvz++)
                {
                    // Front and Back for our terrain. Set to -1 to stop from rounding errors to over run
                    if (centerPt.z < v.sizeZ * v.chunkSize - 1)
                    {
                        if (vvz > overallMax.z)
                        {
                            break;
                        }
                    }


                    // We will not need to flatted where we do not have information (voxel wise) for this
                    if (v.mat.Data[vvx, vvy, vvz] == 0)
                    {
                        continue;
                    }

                    Vector3Int coords = new Vector3Int(vvx, vvy, vvz);

                    // Height differences are currently not being worried about,
                    // forExample after stumbling across weird rising terrain
                    if (centerPt.y > v.sizeY * v.chunkSize - 1000)
                    {
                        // When centerPt.y is above sizeY * chunkSize - 1000, every voxel is
                        // skipped and the call changes nothing.
                        continue;
                    }

                    // We clamp our min height to be at least 1 our of our box, mainly for
                    // failsafing. In the future this maybe could be acitivly improved
                    if (coords.y < 1)
                    {
                        // coords only keys partialDigs, seeds integrity and locates facility
                        // parents. The voxel actually cleared is always (vvx, vvy, vvz), so
                        // clamping coords does not move the edit.
                        coords.y = 1;
                    }

                    if (cannotFill[v.mat.Data[vvx, vvy, vvz]])
                    {
                        continue;
                    }


                   
                    // If our chunkInfo min (overall min x and z) is exaclty the same as what we found in our flatten action
                    // we can use our pre known heights to further improve our system.
                    // We will make sure the coord is still up to where
                    // we expect it to be rather then some rounding due to how Voxeland
                    // seems to share values between chunks
                    if (chunkInfo.Min.x == overallMin.x && chunkInfo.Min.z == overallMin.z)
                    {
                        // Caps coords.y at overallMin.y + chunkInfo.centerPt.y - 1. With a minimum
                        // of 10 and centerPt.y 5, anything above 14 becomes 14.
                        while(coords.y > overallMin.y + chunkInfo.centerPt.y - 1)
                        {
                            --coords.y;
                        }
                        if (coords.y < 1)
                        {
                            coords.y = 1;
                        }
                    }


                    DoVoxOperation(true, coords, vvx, vvy, vvz, b, ref v.mat, 0, 0, digPower, miningTier, trackResources, true,
                        ref digResultInfo.resourceCounts, out bool voxelIsProtected);
                    if (voxelIsProtected)
                    {
                        digResultInfo.hitProtectedVoxel = true;
                    }
                    else
                    {
                        // Only unprotected voxels make the caller rebuild the terrain.
                        didDigChange = true;
                    }
                    madeAnyChanges = true;
                }
            }
        }
    }


    /// <summary>
    /// Performs a smoothing operation on a sphere of terrain
    /// </summary>
    public bool SmoothAction(Vector3 targetPos, int diameter, bool isSphere, ref DigResultInfo digResultInfo, bool useDigging = false, bool useAddition = true, int digPower = 1, int miningTier = -1, bool trackResources = true, bool destroyDestructibles = true)
    {
        // Clear any leftover resources
        digResultInfo.Init();

        // Get info
        VoxelMaterial fillMaterial = playerFillMaterial;
        // Half the diameter: 6 gives 3.
        float magnitude = GetShapeDimensions(targetPos, diameter, isSphere, out var centerPt, out var overallMin, out var overallMax) / 2;

        // With magnitude 3 the bottom drops by 1 and the top rises by 3. A magnitude under 2
        // raises the bottom instead.
        overallMin.y -= (int)magnitude - 2; // Extends the range so surface terrain below the player's position gets smoothed too.
        overallMax.y += (int)magnitude;

        Voxeland v = VoxelandManager.instance.voxeland;
        BiomeDefinition b = VoxelandManager.instance.biomes[0];
        // Float math, so a diameter of 5 gives 6.25.
        float radSquared = ((float)diameter / 2) * ((float)diameter / 2);

         //Ask for saves during the half tick timeframe
        VoxelandManager.instance.localMiscManager.RequestSave(overallMin.x, overallMin.z, overallMax.x, overallMax.z);

        bool[] cannotFill = VoxelandManager.instance.localMiscManager.cannotFill;

        // Generate a set of voxels to fill and not change, and a set of voxels to dig
        var radSquaredSphere = new List<Vector3Int>();
        var radSquaredSphereHalf = new List<Vector3Int>();
        var coordsCentered = new List<Vector3Int>();
        bool madeAnyChanges = false;
        bool didDigChange = false;

        // One cell per voxel of the inclusive box, indexed relative to overallMin.
        var blurers = new Matrix3<float>(overallMax.x - overallMin.x + 1, overallMax.y - overallMin.y + 1, overallMax.z - overallMin.z + 1);

        for (int vx = overallMin.x; vx <= overallMax.x; vx++)
        {
            for (int vy = overallMin.y; vy <= overallMax.y; vy++)
            {
                for (int vz = overallMin.z; vz <= overallMax.z; vz++)
                {
                    if (v.mat.Data[vx, vy, vz] == 0)
                    {
                        continue;
                    }

                    // Protected voxels stay out of every list, the blur grid and the edge clearing
                    // below.
                    if (!VoxelandManager.instance.localMiscManager.CanModifyVoxAtPoint(vx, vy, vz, fillMaterial))
                    {
                        continue;
                    }


                    var distCenterToX = Mathf.Abs(centerPt.x - vx);
                    var distCenterToY = Mathf.Abs(centerPt.y - vy);
                    var distCenterToZ = Mathf.Abs(centerPt.z - vz);


                    // look at if it is in a drum shape
                    if (distCenterToX <= magnitude && distCenterToY <= magnitude && distCenterToZ <= magnitude)
                    {
                        Vector3Int coords = new Vector3Int(vx, vy, vz);

                        bool blurThisTime = false;

                        // The exact centre and the inner half of the sphere go to the fill lists,
                        // and the shell out to radSquared goes to the dig list. The rest of the
                        // cube is left as it is.
                        if (Mathf.Round(distCenterToX) == 0
                                && Mathf.Round(distCenterToY) == 0
                                && Mathf.Round(distCenterToZ) == 0)
                        {
                            blurThisTime = true;
                            coordsCentered.Add(coords);
                        } else if (Mathf.Round(Mathf.Pow(Mathf.Abs((float)centerPt.x - (float)vx), 2) + Mathf.Pow(Mathf.Abs((float)centerPt.y - (float)vy), 2) + Mathf.Pow(Mathf.Abs((float)centerPt.z - (float)vz), 2)) <= radSquared / 2)
                        {
                            blurThisTime = true;
                            radSquaredSphereHalf.Add(coords);
                        }
                        else if (Mathf.Round(Mathf.Pow(Mathf.Abs((float)centerPt.x - (float)vx), 2) + Mathf.Pow(Mathf.Abs((float)centerPt.y - (float)vy), 2) + Mathf.Pow(Mathf.Abs((float)centerPt.z - (float)vz), 2)) <= radSquared)
                        {
                            radSquaredSphere.Add(coords);
                        }

                        if (blurThisTime)
                        {
                            blurers[vx - overallMin.x, vy - overallMin.y, vz - overallMin.z] = v.mat.Data[vx, vy, vz];
                        }
                    }
                    else
                    // check so there is not cubes without voxels...
                    if (v.mat.Data[vx, vy, vz] != 0)
                    {
                        // Outside the cube, a solid voxel with an air face-neighbour is cleared
                        // directly in mat.Data. This bypasses DoVoxOperation, so it gives no
                        // resources and updates no partial dig. The scan runs in increasing x, y
                        // and z, so a voxel cleared here can expose later voxels in the same pass.
                        // Any exception from the neighbour reads leaves the voxel unchanged.
                        try
                        {
                            if (v.mat.Data[vx - 1, vy, vz] == 0)
                            {
                                v.mat.Data[vx, vy, vz] = 0;
                                continue;
                            }

                            if (v.mat.Data[vx, vy - 1, vz] == 0)
                            {
                                v.mat.Data[vx, vy, vz] = 0;
                                continue;
                            }

                            if (v.mat.Data[vx, vy, vz - 1] == 0)
                            {
                                v.mat.Data[vx, vy, vz] = 0;
                                continue;
                            }

                            if (v.mat.Data[vx + 1, vy, vz] == 0)
                            {
                                v.mat.Data[vx, vy, vz] = 0;
                                continue;
                            }

                            if (v.mat.Data[vx, vy + 1, vz] == 0)
                            {
                                v.mat.Data[vx, vy, vz] = 0;
                                continue;
                            }

                            if (v.mat.Data[vx, vy, vz + 1] == 0)
                            {
                                v.mat.Data[vx, vy, vz] = 0;
                                continue;
                            }
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
            }
        }

        BlurExistMatrix(blurers, 10);

        // Fills run before digs, starting with the centre.
        foreach (Vector3Int coords in coordsCentered)
        {

            DoVoxOperation(false, coords, coords.x, coords.y, coords.z, b, ref v.mat, 0, 0, digPower, miningTier, trackResources, true,
                       ref digResultInfo.resourceCounts, out bool voxelIsProtected);
            if (voxelIsProtected)
            {
                digResultInfo.hitProtectedVoxel = true;
            }
            madeAnyChanges = true;
        }

        foreach (Vector3Int coords in radSquaredSphereHalf)
        {

            DoVoxOperation(false, coords, coords.x, coords.y, coords.z, b, ref v.mat, 0, 0, digPower, miningTier, trackResources, true,
                       ref digResultInfo.resourceCounts, out bool voxelIsProtected);
            if (voxelIsProtected)
            {
                digResultInfo.hitProtectedVoxel = true;
            }
            madeAnyChanges = true;
        }


        foreach (Vector3Int coords in radSquaredSphere)
        {
            DoVoxOperation(true, coords, coords.x, coords.y, coords.z, b, ref v.mat, 0, 0, digPower, miningTier, trackResources, true,
                        ref digResultInfo.resourceCounts, out bool voxelIsProtected);
            if (voxelIsProtected)
            {
                digResultInfo.hitProtectedVoxel = true;
            }
            else
            {
                didDigChange = true;
            }
            madeAnyChanges = true;
        }

        // Apply the changes, if any
        if (didDigChange)
        {
            Debug.Log("v.rebuildAll");
            // Rebuilt only if some dig went through; fills alone do not trigger it.
            v.Rebuild(overallMin.x, overallMin.z, overallMax.x, overallMax.z);
        }

        digResultInfo.coordsModified.Add(overallMin);
        digResultInfo.coordsModified.Add(overallMax);

        if (destroyDestructibles)
        {
            DestroyDestructiblesInArea(overallMin, overallMax, false, digPower, false);
        }

        return digResultInfo.resourceCounts.Count > 0;
    }


    /// <summary>
    /// In each pass a cell becomes 1 when fewer than 60% of its 3x3x3 neighbourhood is nonzero, and
    /// 0 otherwise. The neighbourhood is clipped at the grid edges. An interior cell with 16 of 27
    /// solid gives 0.59 and becomes 1; a corner cell counts only its 8 in-grid cells.
    /// </summary>
    public void BlurExistMatrix(Matrix3<float> src, int iterations = 10)
    {
        var x_size = src.xSize;
        var y_size = src.ySize;
        var z_size = src.zSize;

        for (var it = 0; it < iterations; ++it)
        {
            // A fresh grid each pass, so every cell reads the previous pass's values rather than
            // ones already updated in this pass.
            var dst = new Matrix3<float>(x_size, y_size, z_size);

            for (var x = 0; x < x_size; ++x)
            {
                for (var y = 0; y < y_size; ++y)
                {
                    for (var z = 0; z < z_size; ++z)
                    {
                        var num = .0f;
                        var count = .0f;

                        for (var dx = -1; dx <= 1; ++dx)
                        {
                            for (var dy = -1; dy <= 1; ++dy)
                            {
                                for (var dz = -1; dz <= 1; ++dz)
                                {
                                    int i = x + dx, j = y + dy, k = z + dz;
                                    if (i < 0 || i >= x_size)
                                        continue;

                                    if (j < 0 || j >= y_size)
                                        continue;

                                    if (k < 0 || k >= z_size)
                                        continue;

                                    num += src.Data[i, j, k] == 0 ? 0.0f : 1.0f;
                                    count += 1.0f;
                                }
                            }
                        }

                        dst.Data[x, y, z] = num / count < 0.6f ? 1.0f : 0.0f;
                    }
                }
            }

            src = dst;
        }
    }

    /// <summary>
    /// Return the size of a given shape. For now every shape size is a 3dCube
    /// </summary>
    public static float GetShapeDimensions(Vector3 targetPos, int diameter, bool isSphere, out Vector3Int centerPt, out Vector3Int overallMin, out Vector3Int overallMax, int forceHeight = -1)
    {
        //The Vox effect sizes line up, but we do need to shift the position by 0.5f in all operations because of how Unity's Core/Central position algorithms work on odd/even cubes
        Vector3Int halfCoreOffset = new Vector3Int(1, 0, 1);
        // centerPt is in half-voxel units, and min and max are halved back to voxel units. With x
        // 3.2 and diameter 4: centerPt is 7, min is floor(1.5) = 1 and max is floor(5.5) = 5. The
        // diameter is returned unchanged.
        centerPt = new Vector3Int(
            Mathf.CeilToInt(targetPos.x * 2.0f),
            Mathf.CeilToInt(targetPos.y * 2.0f),
            Mathf.CeilToInt(targetPos.z * 2.0f));

        float magnitude = diameter;
        overallMin = new Vector3Int(Mathf.FloorToInt((float)(centerPt.x - magnitude) / 2.0f), Mathf.FloorToInt((float)(centerPt.y - magnitude) / 2.0f), Mathf.FloorToInt((float)(centerPt.z - magnitude) / 2.0f));
        overallMax = new Vector3Int(Mathf.FloorToInt((float)(centerPt.x + magnitude) / 2.0f), Mathf.FloorToInt((float)(centerPt.y + magnitude) / 2.0f), Mathf.FloorToInt((float)(centerPt.z + magnitude) / 2.0f));
        return magnitude;
    }

    /// <summary>
    /// Returns true when the voxel changed or dig progress was recorded. Material ids are 1-based
    /// into the biome list, with 0 as air.
    /// </summary>
    public bool DoVoxOperation(bool isDigging, Vector3Int vecCoord, int vx, int vy, int vz, BiomeDefinition b, ref Matrix3<byte> mat, byte fillVal, int fillVoxMatId, int digPower, int miningTier, bool trackResources, bool canMineOre, ref Dictionary<ResourceInfo, int> resourceCounts, out bool voxelIsProtected)
    {
        voxelIsProtected = false;
        if (!VoxelandManager.instance.localMiscManager.CanModifyVoxAtPoint(vx, vy, vz, playerFillMaterial))
        {
            voxelIsProtected = true;
            return false;
        }
        int existingMatId = mat.Data[vx, vy, vz];
        int curIntegrity;
        int originalIntegrity;

        if (isDigging && existingMatId == 0)
        {
            return false;
        }

        // A stored partial dig overrides the material read from the grid, so progress continues
        // against the type first hit.
        if (partialDigs.ContainsKey(vecCoord))
        {
            PartiallyDugVoxel partialDig = partialDigs[vecCoord];
            curIntegrity = partialDig.currentIntegrity;
            originalIntegrity = partialDig.originalIntegrity;
            existingMatId = partialDig.voxType.indexNumForDigDestroyEffects;
        } else
        {
            // Air starts with zero integrity.
            curIntegrity = existingMatId == 0 ? 0 : GetStartIntegrity(b.materials[existingMatId - 1], vecCoord);
            originalIntegrity = curIntegrity;
        }

        VoxelMaterial existingMatType = existingMatId == 0 ? VoxelMaterial.Air : b.materials[existingMatId - 1];
        List<ResourceInfo> materialResources = existingMatType.resourcesForDigDestroyEffects;

        if (isDigging)
        {
            if (existingMatId == 0)
            {
                return false;
            }

            if (!VoxelandManager.instance.localMiscManager.CanModifyVoxAtPoint(vx, vy, vz, playerFillMaterial)) //placeholder "dig material"
            {
                voxelIsProtected = true;
                return false;
            }

            // We can attempt do dig this material, is it solid?
            if (!existingMatType.canBeDugChunkLike) //placeholder "is action by block instead of sphere"
            {
                return false;
            }

            // Check if we have enough mining ability to actually mine the block. Reduce the blocks integrity accordingly.
            curIntegrity -= digPower;
            // Integrity 10 with digPower 4 leaves 6, then 2, and the third hit breaks the voxel.
            // On a fresh voxel, a digPower of 0 records nothing.
            if (curIntegrity <= 0)
            {
                // The tier is checked only once integrity runs out. A failed tier check records
                // nothing, so the next hit starts again from the stored integrity.
                if (existingMatType.miningTierReq <= miningTier)
                {
                    // We damaged it enough! Destroy the block, show special FX (raycasting?), and bank the block's resources we yielded by mining it (Skipping if we are destroying the block after we merely move under it)
                    mat.Data[vx, vy, vz] = 0;
                    if (trackResources)
                    {
                        // One unit per listed resource; a resource listed twice is credited twice.
                        for (int x = 0; x < materialResources.Count; x++)
                        {
                            var mat_res = materialResources[x];
                            if (resourceCounts.ContainsKey(mat_res))
                            {
                                resourceCounts[mat_res]++;
                            }
                            else
                            {
                                resourceCounts.TryAdd(mat_res, 1);
                            }
                        }
                    }

                    if (existingMatType.facilityModule)
                    {
                        // The parent lookup is offset by -1 on x and y from the voxel coordinate.
                        FacilityBuildableVoxelContainer connectedFacilityModule = Facility.FindBuildableParentInCurrentInstance<FacilityBuildableVoxelContainer>(vecCoord.x - 1, vecCoord.y - 1, vecCoord.z);
                        if (connectedFacilityModule != null)
                        {
                            connectedFacilityModule.MassDeletionCheck(vecCoord);
                        }
                    }

                    // This voxel is no longer partially dug
                    partialDigs.Remove(vecCoord);
                    return true;
                }
                else //this voxel can't be mined by this pick tier, don't destroy/break resources and return out
                {
                    return false;
                }
            }
            else if (curIntegrity != originalIntegrity)
            {
                // If digging is not enough to remove the vox instantly - we still need to remove some integrity
                partialDigs[vecCoord] = new PartiallyDugVoxel
                {
                    currentIntegrity = curIntegrity,
                    originalIntegrity = originalIntegrity,
                    voxType = existingMatType
                };
                // Each partial hit credits digPower clamped to 0..originalIntegrity per resource,
                // while the final break credits only 1.
                if (trackResources)
                {
                    // We pass along how much we digged away
                    int amountDigged = Mathf.Clamp(digPower, 0, originalIntegrity);
                    for (int x = 0; x < materialResources.Count; x++)
                    {
                        var mat_res = materialResources[x];
                        if (resourceCounts.ContainsKey(mat_res))
                        {
                            resourceCounts[mat_res] += amountDigged;
                        }
                        else
                        {
                            resourceCounts.Add(mat_res, amountDigged);
                        }
                    }
                }

                // Store the sphere action
                return true;
            }

            // Now we've not modified anything, return
            return false;
        }
        else // We are filling Voxels
        {
            // Fill only writes into air.
            if (existingMatId != 0)
            {
                return false;
            }

            if (!VoxelandManager.instance.localMiscManager.CanModifyVoxAtPoint(vx, vy, vz, playerFillMaterial)) //placeholder "dig material"
            {
                voxelIsProtected = true;
                return false;
            }

            // Replace with ground material
            VoxelMaterial fillMat = (fillVoxMatId == 0 ? playerFillMaterial : b.materials[fillVoxMatId - 1]);
            // The index is stored as a byte, so it must not exceed 255.
            mat.Data[vx, vy, vz] = (byte)fillMat.indexNumForDigDestroyEffects; //can't replace with vertex swap stuff because those aren't applied in the Procedural Flatten drag

            // Consume resources
            partialDigs.Remove(vecCoord);
            // Each resource of the replaced type is debited one unit; counts may go negative.
            if (trackResources)
            {
                for (int x = 0; x < materialResources.Count; x++)
                {
                    var mat_res = materialResources[x];
                    if (resourceCounts.ContainsKey(mat_res))
                    {
                        resourceCounts[mat_res]--;
                    }
                    else
                    {
                        resourceCounts.Add(mat_res, -1);
                    }
                }
            }
            return true;
        }
    }

    public bool DestroyDestructiblesInArea(Vector3 targetPos, float fRadius, bool isSphere, int digPower, bool shouldInstaBreak = false)
    {
        // fRadius is rounded up and passed where GetShapeDimensions expects a diameter.
        GetShapeDimensions(targetPos, Mathf.CeilToInt(fRadius), isSphere, out _, out var overallMin, out var overallMax);
        return DestroyDestructiblesInArea(overallMin, overallMax, false, digPower, shouldInstaBreak);
    }

    /// <summary>
    /// Tells nearby propInstances and Gpuis that they're about to get dug and they need to decide if they should aggregate mine resources
    /// </summary>
    public bool DestroyDestructiblesInArea(Vector3Int min, Vector3Int max, bool isSphere, int digPower, bool shouldInstaBreak = false)
    {
        HashSet<PropStreaming.InstanceLookup> toDestroy;
        if (GetDestructiblesInArea(min, max, digPower, out toDestroy, shouldInstaBreak)) {
            // Iterates a snapshot array, so changes to the set during Destroy or AfterBlast cannot
            // break the loop.
            var toDestroyList = toDestroy.ToArray();
            for (int i = 0; i < toDestroyList.Length; i++)
            {
                ref var prop = ref toDestroyList[i];
                var holder = prop.backingStore.GetComponent<ResourceHolder>();
                if (holder != null)
                {
                    holder.Destroy(shouldInstaBreak);
                }
                else
                {
                    prop.containerType = PropStreaming.Container.Puff;
                    prop.instanceData = 0;
                    prop.AfterBlast();
                }
            }
        }
        return false;
    }

    public bool GetDestructiblesInArea(Vector3Int min, Vector3Int max, int digPower, out HashSet<PropStreaming.InstanceLookup> props, bool shouldInstaBreak = false)
    {
        props = PropStreaming.PropInstanceVoxelLookup.instance.GetInstancesInRange(min, max);
        return props.Count != 0;
    }

    /// <summary>
    /// Creates an oversized sphere at the location of the 'hitLocation' and atomizes (destroys) a lot of stuff around it.
    /// </summary>
    public bool ExplodeArea(ExplodeActionInfo.Shape shape, int explosionRadius, int explosionDepth, int digPower, int miningTier, Vector3 blastDirection, Vector3 centerPt, Vector3 visualOffset, ref DigResultInfo digResultInfo)
    {
        digResultInfo.Init();
        bool digResult = false;

        switch (shape)
        {
            case ExplodeActionInfo.Shape.Cuboid:
                // Each FlattenAction calls Init, so only the last pass's counts and corners
                // survive. The first two passes do not track resources and return false, which
                // keeps the || chain going into the third, tracked pass.
                digResult = digResult || FlattenAction(centerPt, explosionRadius * 2, (explosionDepth * 2) + 1, false, ref digResultInfo, digPower, miningTier, false, true);
                digResult = digResult || FlattenAction(centerPt, (explosionRadius - 1) * 2, (explosionDepth * 2) + 1, false, ref digResultInfo, digPower, miningTier, false, true);
                digResult = digResult || FlattenAction(centerPt, explosionRadius * 2, (explosionDepth * 2) + 1, false, ref digResultInfo, digPower, miningTier, true, true);

                break;
            case ExplodeActionInfo.Shape.Cylinder:
                // x and z are truncated toward zero, so -2.7 becomes -2.
                digResult = FlattenAction(new Vector3((float)Math.Truncate(centerPt.x), centerPt.y, (float)Math.Truncate(centerPt.z)), explosionRadius * 2, (explosionDepth * 2) + 1, true, ref digResultInfo);
                break;
            case ExplodeActionInfo.Shape.Sphere:
		        // Sphere explosions change nothing.
		        return false;
            default:
                Debug.Log("COULD NOT EXPLODE - Create a new Explode Action Shape in the Voxeland Clearer");
                break;
        }
        return digResult;
    }

    public bool DigLines(Vector3Int overallMin, Vector3Int overallMax, List<Vector3Int[]> lines, int digPower, int miningTier, bool trackResources, bool canMineOre, bool destroyDestructibles, ref DigResultInfo digResultInfo)
    {
        // Clear any leftover resources
        digResultInfo.Init();

        Voxeland v = VoxelandManager.instance.voxeland;
        BiomeDefinition b = VoxelandManager.instance.biomes[0];
        List<float> voxAboveProgress = new List<float>();
        List<float> voxForwardsProgress = new List<float>();
        List<Vector3Int> orderedLineCoords = new List<Vector3Int>();

        foreach (var line in lines)
        {
            // vIdx runs up to and including yLevel, so every line needs at least yLevel + 1
            // entries.
            for (int vIdx = 0; vIdx <= QuadTreeVoxels2.Instance.yLevel; ++vIdx)
            {
                Vector3Int vec3Int = line[vIdx];
                // A level's progress is its share of the line times detail: level 0 of a 4-long
                // line at detail 1 gives 0.25.
                if (voxAboveProgress.Count <= vIdx)
                    voxAboveProgress.Add(((float)(vIdx + 1) / line.Length) * QuadTreeVoxels2.Instance.detail);
                if (v.mat.Data[vec3Int.x, vec3Int.y, vec3Int.z] != 0)
                {
                    DoVoxOperation(true, vec3Int, vec3Int.x, vec3Int.y, vec3Int.z, b, ref v.mat, 0, 0, digPower, miningTier,
                        trackResources, canMineOre, ref digResultInfo.resourceCounts, out var voxelIsProtected);
                    if (voxelIsProtected)
                        digResultInfo.hitProtectedVoxel = true;
                    if (voxAboveProgress.Count <= vIdx)
                    {
                        float percentage = (float)(vIdx + 1) / line.Length;
                        voxAboveProgress.Add(percentage * QuadTreeVoxels2.Instance.detail);

                    } else
                    {
                        voxAboveProgress[vIdx] = ((float)(vIdx + 1) / line.Length) * QuadTreeVoxels2.Instance.detail;
                    }
                    
                    // plus one do you take also when counting the one that yLevel is using.
                    if (voxForwardsProgress.Count < QuadTreeVoxels2.Instance.yLevel + 1)
                    {
                        voxForwardsProgress.Add(vIdx / QuadTreeVoxels2.Instance.detail);
                            // Whole lines are appended at most yLevel + 1 times across all lines.
                            // A line with several solid levels can be appended more than once.
                            foreach (var item in line)
                            {
                                orderedLineCoords.Add(item);
                            }
                        
                    }
                }
            }

            v.PartialRebuild();

        }

        float voxelProgress = 0;
        float previousProgressZ = 0;

        for (int orderedLineIdx = 0; orderedLineIdx < orderedLineCoords.Count; ++orderedLineIdx)
        {
            digResultInfo.coordsModified.Add(new Vector3Int(overallMin.x, orderedLineCoords[orderedLineIdx].y, overallMin.z));

            // Indexed by coordinate order, so Instances needs an entry for every ordered
            // coordinate. Levels repeat every yLevel + 1 entries.
            QuadTreeVoxels2.Instances[orderedLineIdx].SetLevel(voxAboveProgress[orderedLineIdx % (QuadTreeVoxels2.Instance.yLevel + 1)]);
            // Fires on the first coordinate and then every chunkSizePow2 coordinates.
            if (voxelProgress % (v.chunkSizePow2 ) == 0)
            {
                // https://answers.unity.com/questions/997848/return-progress-in-percentage-the-ratio-between-tw.html
                // Working on terrain animation
                float progressZ = Mathf.InverseLerp(
                   orderedLineCoords[0].z,
                   orderedLineCoords[orderedLineCoords.Count - 1].z,
                   orderedLineCoords[orderedLineIdx].z);

                // The change in z progress, scaled by 20 and rounded: going from 0.1 to 0.25 gives
                // 3. InverseLerp returns 0 when the first and last z match.
                int dirChunk = Mathf.RoundToInt((progressZ - previousProgressZ) * 20f);
                previousProgressZ = progressZ;

                if (progressZ > 0f)
                {
                    for (int t = 0; t < QuadTreeBlockTriggers.Instance.triggers.Length; ++t)
                    {
                        QuadTreeBlockTriggers.Instance.triggers[t].zOffset = dirChunk;
                       
                    }

                    for (int c = 0; c < QuadTreeChunkCulling.Instance.chunks.Length; ++c)
                    {
                        QuadTreeChunkCulling.Instance.chunks[c].zOffset = dirChunk;
                    }

                }


                v.PartialRebuild();
                VoxelandManager.instance.chunkStreaming.XYStep();
                QuadTreeBlockTriggers.Instance.UpdateDynamicColliders();
            }

            ++voxelProgress;

        }

        if (destroyDestructibles)
        {
            DestroyDestructiblesInArea(overallMin, overallMax, false, digPower, false);
        }

        return digResultInfo.resourceCounts.Count > 0;
    }

    public int minSize = 1;
    public int maxSize = 16;
    public int brushSize = 1;

    /// <summary>
    /// Fills the box without tracking resources or touching props, and succeeds unless a protected
    /// voxel was met.
    /// </summary>
    public bool TryManipulateTerrain(MOLEActionInfo info, out DigResultInfo digResultInfo)
    {
        digResultInfo = default;
        DigOrFillRange(info.intMin, info.intMax, VoxelActionType.Add, info.digPower, info.miningTier, false, info.canMineOre, false, ref digResultInfo);
        return !digResultInfo.hitProtectedVoxel;
    }

    public bool TryCutTerrain(MOLEActionInfo info, out DigResultInfo digResultInfo, int tick)
    {
        digResultInfo = default;
        return DigRange(info.intMin, info.intMax, info.digPower, info.miningTier, info.canMineOre, true, ref digResultInfo);
    }

    public void ChangeBrushSize(MOLEActionInfo info)
    {
        // Keeps the brush between minSize and maxSize.
        brushSize = Mathf.Clamp(info.currentSize, minSize, maxSize);
    }
}
