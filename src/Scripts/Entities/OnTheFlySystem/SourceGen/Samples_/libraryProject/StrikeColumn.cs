/*
 * Holds per-column strike data and the queries that turn a column into a strike point.
 * LightningBounds fills _topmostCoord and _bottommostCoordHeight, then calls
 * CalculateLightningDamage. That method asks HitConductiveVoxelsAt for a conductive voxel near the
 * top and GetClosestHitMachine, through HitMachinesAt, for machines, then spawns a strike via
 * LightningBoltManager. Voxel lookups go through GroundBounds.instance.myFower, so that instance
 * must exist before these methods run. CalculateWeight separately derives _strikeWeight from the
 * main camera's horizontal distance.
 */
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
// StrikeColumn class is a specialized class that tracks a part in a world that lightning has a chance to strike
// Contains necessary information pre-calculated at startup, that is used during runtime
public class StrikeColumn
{
    /// <summary>
    /// Top voxel of the column, used as the search centre for conductive voxels and machines.
    /// </summary>
    public Vector3Int _topmostCoord;
    /// <summary>
    /// Floor height; the miss case uses it as the lower bound when snapping a random point to the
    /// surface.
    /// </summary>
    public int _bottommostCoordHeight;
    /// <summary>
    /// Written only by CalculateWeight; LightningBounds reads it for selection and totals.
    /// </summary>
    public float _strikeWeight;
    public int _strikeDistance;

    /// <summary>
    /// Read-only views of the public fields above; LightningBounds writes the fields directly.
    /// </summary>
    public Vector3Int topmostCoord { get { return _topmostCoord; } }
    public int bottommostCoordHeight { get { return _bottommostCoordHeight; } }
    public float strikeWeight { get { return _strikeWeight; } }
    public int strikeDistance { get { return _strikeDistance; } }

    // Calculation of the weight per column
    public void CalculateWeight(float minDistance, float maxDistance) {
        int maximumDistance;

        // Horizontal XZ distance from the main camera to the column top, raised to at least
        // minDistance and truncated to int.
        maximumDistance = (int)math.max(math.distance(VoxelUtils.XZ(Camera.main.transform.position), new float2(_topmostCoord.x, _topmostCoord.z)), minDistance);

        // Then capped at maxDistance.
        _strikeDistance = (int)math.min(maximumDistance, maxDistance);

        // Weight falls with the square of the distance ratio. With maxDistance 40, a distance of
        // 10 gives (10/40*4)^2 = 1, so weight 1; distance 40 gives 1/16; distance 5 gives 4. A
        // positive minDistance keeps the divisor above zero.
        _strikeWeight = 1 / (math.pow(((float)_strikeDistance / maxDistance) * 4, 2));
    }

    public Vector3Int CalculateLightningDamage(int strikeRadius, int strikeRange) {
        // Outside the Game screen nothing is spawned and the zero vector is returned.
        if ( FlowManager.instance.currentScreen != FlowManager.ScreenType.Game )
            return Vector3Int.zero;

        GroundBounds gBounds = GroundBounds.instance;
        Vector3Int center = topmostCoord;

        Vector3Int hitConductiveVoxelPosn;
        // Conductive voxels are searched one voxel wider than the manager's radius, while machines
        // use the strikeRadius argument.
        bool hit = HitConductiveVoxelsAt(center, LightningManager.instance.strikeRadius+1, out hitConductiveVoxelPosn);
                
        bool hitRod;
        GenericMachineInstanceRef hitLO;
        // A machine hit overrides the target. With hitRod set the strike goes to the column top;
        // otherwise the machine position is used only if no conductive voxel was found.
        if ( GetClosestHitMachine( center, strikeRadius, out hitLO, out hitRod, out Vector3Int hitPosn ) ) { 
            Debug.Log("Hit " + hitLO);
            if ( hitRod )
                hitConductiveVoxelPosn = center;
            else if ( !hit )
                hitConductiveVoxelPosn = hitPosn;

            hit = true;
        }

        // Non-rod hits are snapped to the top coordinate found from below with a lower bound of 0;
        // rod hits keep the column top.
        if (hit && !hitRod) { 

            if ( gBounds.myFower.TryGetTopmostCoordFromBelow( hitConductiveVoxelPosn, 0, out var topmost ) ) { 

                hitConductiveVoxelPosn = topmost;
            }
        }

        if ( hit ) {
            // hitLO is default when only a conductive voxel was hit.
            LightningBoltManager.instance.SpawnStrikeAtPoint( hitConductiveVoxelPosn, hitLO );
            return hitConductiveVoxelPosn;
        }
        // Miss case

        Vector3Int posn = center;
        // Miss case: a random point within strikeRange on X and Z. The int Random.Range excludes
        // its maximum, so with x 10 and range 3 the result lies in 7..12.
        posn.x = UnityEngine.Random.Range( posn.x - strikeRange, posn.x + strikeRange );
        posn.z = UnityEngine.Random.Range( posn.z - strikeRange, posn.z + strikeRange );
        if ( gBounds.myFower.TryGetTopmostCoordFromBelow( posn, bottommostCoordHeight, out Vector3Int topCoord ) ) {
            posn = topCoord;
        }

        LightningBoltManager.instance.SpawnStrikeAtPoint( posn );

        // A miss returns (0, -100, 0) rather than the point struck, so callers can tell it apart
        // from a hit position.
        return new Vector3Int(0, -100, 0);
    }

    /// <summary>
    /// Returns true with the first voxel that has value 254, or whose bits masked by
    /// GroundBounds.bMask equal GroundBounds.bMaskVal. The centre is tested first. Then every
    /// column in the (2*radius+1)^2 square is tested in X-major order at two heights, so radius 5
    /// means 121 columns and up to 242 probes. hitPosn is default when nothing matches.
    /// </summary>
    public bool HitConductiveVoxelsAt(Vector3Int center, int radius, out Vector3Int hitPosn) {
        GroundBounds gBounds = GroundBounds.instance;
        FullModelTree fullModelTree = gBounds.myFower;
        if ( fullModelTree.GetValue( center ) == 254) {
            hitPosn = center;
            return true;
        }

        ushort bits = fullModelTree.GetBits( center );
        if ( ( bits & GroundBounds.bMask ) == GroundBounds.bMaskVal ) {
            hitPosn = center;
            return true;
        }

        // Consider value before moving up and down

        int i = 0;
        for(int x = -radius; x <= radius; x++) { 
            for(int z = -radius; z <= radius; z++) {

                Vector3Int topPosn;
                // First probe: one voxel below the topmost coordinate found above the centre
                // height with limit center.y + 2 + radius, or center.y - 2 when none is found.
                if ( fullModelTree.TryGetTopmostCoordAbove( new Vector3Int( center.x + x, center.y, center.z + z ), center.y + 2 + radius, out topPosn ) ) {
                    topPosn += Vector3Int.down * 1;
                    i = topPosn.y;
                } else { 
                    i = center.y - 2;
                }

                Vector3Int posn = new Vector3Int(center.x + x, i, center.z + z);
                if ( fullModelTree.GetValue( posn ) == 254 ) {
                    hitPosn = posn;
                    return true;
                }

                bits = fullModelTree.GetBits( posn );
                if ( ( bits & GroundBounds.bMask ) == GroundBounds.bMaskVal ) {
                    hitPosn = posn;
                    return true;
                }

                // Second probe repeats this with the lower limit center.y - 2 + radius, so it can
                // land on a lower surface in the same column.
                if ( fullModelTree.TryGetTopmostCoordAbove( new Vector3Int( center.x + x, center.y, center.z + z ), center.y - 2 + radius, out topPosn ) ) {
                    topPosn += Vector3Int.down * 1;
                    i = topPosn.y;
                } else {
                    i = center.y - 2;
                }

                posn = new Vector3Int( center.x + x, i, center.z + z );
                if ( fullModelTree.GetValue( posn ) == 254 ) {
                    hitPosn = posn;
                    return true;
                }

                bits = fullModelTree.GetBits( posn );
                if ( ( bits & GroundBounds.bMask ) == GroundBounds.bMaskVal ) {
                    hitPosn = posn;
                    return true;
                }
            }
        }

        hitPosn = default;
        return false;
    }

    /// <summary>
    /// Collects machines around center. If an ExtremePowerProducer is registered at the centre, the
    /// centre is shifted by its flow end minus flow begin and hitRod is set. Until the first
    /// machine is found, each column is searched from y-3 to y+3 and only the first hit is kept.
    /// Later columns are searched over the first machine's world Y plus or minus size.y - 1.
    /// </summary>
    public List<GenericMachineInstanceRef> HitMachinesAt(Vector3Int center, int radius, out bool hitRod) {
        hitRod = false;
        if (ExtremePowerProducer.instances != null && ExtremePowerProducer.instances.TryGetValue( Vector3Int.RoundToInt(center), out var instances)) { 
            if(instances.TryGetComponent(out ExtremePowerProducer epp)) { 
                center = Vector3Int.RoundToInt( center + (epp.myFlowLocalSpaceEnd - epp.myFlowLocalSpaceBegin));
                hitRod = true;
            }
        } 

        List < GenericMachineInstanceRef > hitMachines = new List<GenericMachineInstanceRef>();
        MachineManager mController = MachineManager.instance;
        var removal = new HashSet<GenericMachineInstanceRef>();
        for ( int i = -radius; i <= radius; i++ ) {
            for ( int j = -radius; j <= radius; j++ ) {
                if(hitMachines.Count == 0) { 
                    for(int y = center.y-3; y<= center.y + 3; y++) { 
                        if ( mController.TryGetMachineAtCoord( new Vector3Int( center.x + i, y, center.z + j ), out GenericMachineInstanceRef inst ) ) {
                            hitMachines.Add( inst );
                            break;
                        }
                    }
                    continue;
                }
                for ( int y = (int)hitMachines[0].GetGridInfo().worldGridPosition.y - (hitMachines[0].GetGridInfo().size.y - 1); y <= (int)hitMachines[0].GetGridInfo().worldGridPosition.y + (hitMachines[0].GetGridInfo().size.y - 1); y++ ) {
                    if ( mController.TryGetMachineAtCoord( new Vector3Int( center.x + i, y, center.z + j ), out GenericMachineInstanceRef inst ) ) {
                        // Each new machine is compared with earlier ones through their swap info.
                        // The scan stops at an equal entry or at a machine the new one depends on.
                        // The new one goes into the removal set if an earlier entry before the
                        // stop depends on it; otherwise it is added, so the same machine can be
                        // listed again from another column.
                        var swappedInst = mController.GetInstanceSwapInfo(inst.instanceId);
                        bool removeAt = false;

                        foreach ( var h in hitMachines ) {
                            var swappedH = mController.GetInstanceSwapInfo(h.instanceId);
                            if ( swappedInst.Equals( swappedH ) ) {
                                break;
                            }

                            if ( swappedH.dependency.Contains( swappedInst ) ) {
                                removeAt = true;
                            }
                            if ( swappedInst.dependency.Contains( swappedH ) ) {
                                break;
                            }
                        }

                        if ( removeAt )
                            removal.Add( inst );
                        else
                            hitMachines.Add( inst );
                    }
                }
            }
        }

        // List.Remove drops the first matching entry for each item in the removal set.
        foreach ( var remove in removal ) { 
            hitMachines.Remove( remove );
        }

        return hitMachines;
    }

    /// <summary>
    /// Returns true with the first machine from HitMachinesAt whenever any were found; hitPosn
    /// starts as center and the rod case keeps it there.
    /// </summary>
    public bool GetClosestHitMachine(Vector3Int center, int radius, out GenericMachineInstanceRef hitLO, out bool hitRod, out Vector3Int hitPosn) {
        hitPosn = center;

        var val = HitMachinesAt( center, radius, out hitRod );
        if ( val.Count > 0 ) {
            hitLO = val[0];
            if ( hitRod ) {
                hitPosn = center;
            } else {
                float closestDist = 1000;
                for ( int i = -radius; i <= radius; i++ ) {
                    for ( int j = -radius; j <= radius; j++ ) {
                        Vector3Int posn = center + new Vector3Int(i,0,j);
                        closestDist = math.min(closestDist, Vector3.Distance(center, posn));

                        if ( Vector3.Distance( center, posn ) != closestDist ) { 
                            hitPosn = posn;
                        }
                    }
                }
            }

            return true;
        }
        // hitLO is default and false is returned when no machine is near.
        hitLO = default;

        return false;
    }

    /// <summary>
    /// Walks machines from startObj, queueing each one's GetNextMachine. The counter stops the walk
    /// with a warning after 25000 steps.
    /// </summary>
    public void DamageMachinesDownwards(GenericMachineInstanceRef startObj) {

        List<GenericMachineInstanceRef> machines = new List<GenericMachineInstanceRef>();
        machines.Add(startObj);
        int counter = 0;
        while (machines.Count > 0) {
            var nextMachine = machines[0];
            machines.RemoveAt(0);

            machines.Add(nextMachine.GetNextMachine());

            counter++;
            TickMachineToughness(nextMachine);

            if (counter > 25000) {
                Debug.LogWarning("Potentially out of control lightning spread.");
                break;
            }
        }

        static void TickMachineToughness(GenericMachineInstanceRef machine) { 
        }
    }

}
