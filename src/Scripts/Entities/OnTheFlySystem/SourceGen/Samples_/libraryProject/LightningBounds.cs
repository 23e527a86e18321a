/*
 * Picks lightning strike spots inside a box given by this object's transform and spawns bolt
 * effects there. On Start the component registers with LightningManager. FindConductiveVoxels then
 * samples a grid of columns across the box, finds each column's floor and top voxel through
 * GroundBounds, sorts the columns by floor height and runs each column's damage calculation.
 * CalculateLightningProbThisFrame, called for every bounds by
 * LightningManager.CalculateLightningProbability, rebuilds totalWeights from the columns' strike
 * weights. SpawnLightningWeighted picks one column by comparing a random value with those weights
 * and plays a LightningVFX bolt onto it, reading the columns list that FindConductiveVoxels last
 * replaced.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;

public class LightningBounds : MonoBehaviour
{
    //-------------------------
    // SETUP PROPERTIES
    //-------------------------

    public List<StrikeColumn> columns;

    /// <summary>
    /// Created in Start; CalculateLightningProbThisFrame draws from it, so that method must not run
    /// before Start.
    /// </summary>
    public System.Random rand;

    /// <summary>
    /// Reset and summed again by CalculateLightningProbThisFrame. SpawnLightningWeighted uses it as
    /// the upper end of its random draw, and LightningManager.SpawnLightningRand subtracts it
    /// bounds by bounds to choose which bounds strikes.
    /// </summary>
    public float totalWeights;

    /// <summary>
    /// Instantiated as a child of this object for every strike.
    /// </summary>
    [SerializeField] public LightningVFX vfxPrefab;

    //-------------------------
    // PROPERTIES AND FIELDS
    //-------------------------

    // Bounds corners
    public Vector3 backBottomLeft { get { return -transform.right * transform.localScale.x / 2 - transform.up * transform.localScale.y / 2 - transform.forward * transform.localScale.z / 2; } }
    /// <summary>
    /// Like the corner above, each property adds or subtracts half the local scale along the
    /// rotated right, up and forward axes. The result is relative to the pivot, so
    /// transform.position must be added for a world point, as FindConductiveVoxels does.
    /// </summary>
    public Vector3 backBottomRight { get { return transform.right * transform.localScale.x / 2 - transform.up * transform.localScale.y / 2 - transform.forward * transform.localScale.z / 2; } }
    public Vector3 backTopLeft { get { return -transform.right * transform.localScale.x / 2 + transform.up * transform.localScale.y / 2 - transform.forward * transform.localScale.z / 2; } }
    public Vector3 backTopRight { get { return transform.right * transform.localScale.x / 2 + transform.up * transform.localScale.y / 2 - transform.forward * transform.localScale.z / 2; } }
    public Vector3 frontBottomLeft { get { return -transform.right * transform.localScale.x / 2 - transform.up * transform.localScale.y / 2 + transform.forward * transform.localScale.z / 2; } }
    public Vector3 frontBottomRight { get { return transform.right * transform.localScale.x / 2 - transform.up * transform.localScale.y / 2 + transform.forward * transform.localScale.z / 2; } }
    public Vector3 frontTopLeft { get { return -transform.right * transform.localScale.x / 2 + transform.up * transform.localScale.y / 2 + transform.forward * transform.localScale.z / 2; } }
    public Vector3 frontTopRight { get { return transform.right * transform.localScale.x / 2 + transform.up * transform.localScale.y / 2 + transform.forward * transform.localScale.z / 2; } }

    /// <summary>
    /// Returns -1 before FindConductiveVoxels has built the list, so callers can tell "not scanned"
    /// from "scanned, nothing found".
    /// </summary>
    public int numSpawnPts { get { return columns == null ? -1 : columns.Count; } }

    //-------------------------
    // METHODS
    //-------------------------

    public void Start() {
        
        // Registration comes first and may create the manager through its instance getter. rand is
        // created before the scan so later probability updates have a generator.
        LightningManager.instance.RegisterBounds( this );

        rand = new System.Random();
        FindConductiveVoxels();

    }

    public void FindConductiveVoxels() {
        // Replaces any earlier list, so calling this again, as
        // LightningManager.PrecalculateLightning does, rebuilds every column.
        columns = new List<StrikeColumn>();

        // if groundbounds is null, don't scan to find pts
        var doScan = GroundBounds.instance != null;

        // Grid size per axis is the X scale passed through Maths.SnapToRound with 2 and truncated.
        // Without a GroundBounds instance it is zero and the list stays empty.
        var proximityCheckAmt = doScan ? (int)Maths.SnapToRound(transform.localScale.x, 2) : 0;

        for ( int i = 0; i < proximityCheckAmt; i++ ) {
            for ( int j = 0; j < proximityCheckAmt; j++ ) {

                // Start at front top left
                // Offset by transform forward diameter to reach back top left, in world space
                // Add i*2+1 on X, j*2+1 on Z
                var posn = transform.position + frontTopLeft + transform.forward * -transform.localScale.z +
                           new Vector3( ( i * 2 ) + 1, 0, ( j * 2 ) + 1 );

                // Sample points sit at odd offsets 1, 3, 5, ... on world X and Z from the back top
                // left corner, two units apart. With a grid size of 3 that is 9 points, from
                // (1,0,1) to (5,0,5) past the corner. The offset uses world axes, so it does not
                // follow the box's rotation.
                StrikeColumn newStrikeCol = new StrikeColumn();
                if (doScan) { 
                    var info = GroundBounds.instance.GetGroundInfo(posn);
                    // Columns whose ground info is not marked transformed are left out, so the
                    // list can hold fewer than grid size squared entries.
                    if (info.transformed) { 
                        newStrikeCol._bottommostCoordHeight = info.highestPoint;
                    } else { 
                        // Skip this one
                        continue;
                    }
                } else { 
                    newStrikeCol._bottommostCoordHeight = Mathf.RoundToInt(posn.y);
                }

                Vector3Int highestCoord = posn.RoundVector3IntFloor();
                // The search starts at the floored sample point and is bounded below by the
                // column's floor height.
                GroundBounds.instance.myFower.TryGetTopmostCoordFromBelow(highestCoord, newStrikeCol._bottommostCoordHeight, out highestCoord);
                int counter = 0;
                // If the returned top is not above the floor, the query is repeated from one voxel
                // above the last result, at most 20 times; after that the last result is kept as
                // it is.
                while (highestCoord.y <= newStrikeCol._bottommostCoordHeight && counter < 20) {
                    GroundBounds.instance.myFower.TryGetTopmostCoordFromBelow(highestCoord + Vector3Int.up, newStrikeCol._bottommostCoordHeight, out highestCoord);
                    counter++;
                }

                newStrikeCol._topmostCoord = highestCoord;
                columns.Add(newStrikeCol);
            }
        }

        // Orders columns by floor height, highest first: floors 12, 30, 18 become 30, 18, 12.
        columns.Sort( (x, y) => y._bottommostCoordHeight - x._bottommostCoordHeight );

        foreach ( var col in columns ) { 
            // Runs with the manager's current radius and range. The StrikeColumn code spawns a
            // strike through LightningBoltManager from here when the flow screen is Game.
            col.CalculateLightningDamage(LightningManager.instance.strikeRadius,LightningManager.instance.strikeRange);

        }
    }

    /// <summary>
    /// Editor view: a half-transparent red unit cube at each column's top voxel while the object is
    /// selected.
    /// </summary>
    public void OnDrawGizmosSelected() {

        if (columns != null) { 
            Gizmos.color = new Color( Color.red.r, Color.red.g, Color.red.b, 0.5f );

            foreach ( var col in columns ) {
                Gizmos.DrawCube( col._topmostCoord, Vector3.one );
            }
        }
    }

    /// <summary>
    /// Comparison for sorting by descending Y: x.y 5 and y.y 9 give 4, so the higher point sorts
    /// first.
    /// </summary>
    public static int CompareHeightDescending( Vector3Int x, Vector3Int y ) {
        return y.y - x.y;
    }

    /// <summary>
    /// Does nothing until columns exist.
    /// </summary>
    public void SpawnLightningWeighted() {
        if ( columns == null || columns.Count == 0 )
            return;

        // The loop keeps the first i where the draw is below columns[i]'s weight and at or above
        // columns[i-1]'s weight; with weights 1, 4, 9 a draw of 5 selects index 2. If no range
        // matches, colIndex is left at the last column.
        float weightIndex = Maths.NextFloatInGaussianDistribution( 0, totalWeights );
        int colIndex = -1;
        for ( int i = 0; i < columns.Count; i++ ) {
            colIndex = i;
            if ( i == 0 && weightIndex < columns[0]._strikeWeight )
                break;
            if ( i != 0 ) { 
                if ( columns[i - 1]._strikeWeight <= weightIndex && weightIndex < columns[i]._strikeWeight )
                    break;
            }
        }

        StrikeColumn col = columns[ colIndex ];
        // Falls back to the column top when no conductive voxel is found within 5 voxels.
        if ( !col.HitConductiveVoxelsAt(col._topmostCoord, 5, out var hitPos) ) {
            hitPos = col._topmostCoord;
        }

        // When HitMachinesAt finds machines and reports hitRod, the hit moves back to the column
        // top even if a conductive voxel was found.
        if(col.HitMachinesAt(col._topmostCoord, 5, out var rodHit).Count > 0) { 
            if ( rodHit ) { 
                hitPos = col._topmostCoord;
            }
        } 

        // The bolt runs from 20 voxels straight above the hit point down to it; the VFX object
        // destroys itself after its timeOn.
        var vfx = Instantiate( vfxPrefab, transform );
        vfx.Play(hitPos + new Vector3Int(0,20,0), hitPos);
    }

    /// <summary>
    /// Each column adds its plain weight, or, when a roll succeeds, its weight boosted toward the
    /// largest weight.
    /// </summary>
    public void CalculateLightningProbThisFrame(float dt) {
        // First, calculate largest probability
        // POTENTIAL OPTIMIZATION
        // strikeRadius and strikeRange are technically the 2 factors that can change the weight of each column per region
        // if changes to those can be tracked, this can be optimized even further
        float maxProb = 0;
        foreach ( var col in columns ) {
            maxProb = Mathf.Max( maxProb, col.strikeWeight );
        }

        totalWeights = 0;
        // Next, use that probability to offset the likelihood of lightning striking near the player
        foreach ( var col in columns ) {

            // The roll succeeds with a chance of about dt times the weight. With dt 0.02 and
            // weight 10 the left side is 0.2, so about one call in five takes the boosted branch.
            if ( dt * col.strikeWeight < rand.NextDouble() ) {
                totalWeights += col.strikeWeight;
                continue;
            }

            // weight * sqrt(max / weight) equals sqrt(weight * max). With max 16 and weight 1 the
            // column adds 4 instead of 1, while the heaviest column adds its own weight unchanged.
            totalWeights += col.strikeWeight * Mathf.Sqrt(maxProb / col.strikeWeight);
        }

    }

}
