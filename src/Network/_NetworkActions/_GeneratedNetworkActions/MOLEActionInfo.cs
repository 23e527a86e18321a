/*
 * Describes one digging-tool operation: mode, brush shape, size, center and integer bounds. The
 * host calls ValidateMOLEShape first, which rejects bad requests and rewrites centerPt,
 * currentSize, intMin and intMax, and then calls ManipulateTerrain. Clients replay
 * ManipulateTerrain through ProcessOnClient and discard the dig result. Both paths read
 * PlayerDigger.instance.
 */
using Mirror;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

[System.Serializable]
public class MOLEActionInfo : NetworkActionInfo
{
    public TerrainManipulator.Mode type;
    public Vector3 centerPt;
    public MOLEActionInfo.Shape shape;
    public int currentSize;
    public int miningTier;
    public int digPower;
    public bool canMineOre;
    public Vector3Int intMin;
    public Vector3Int intMax;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        var result = default(PlayerDigger.DigResultInfo);
        // The result is thrown away here, so on clients only the terrain itself is touched;
        // banking and drops come from the host helper.
        ManipulateTerrain(out var _, ref result);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ManipulateTerrain(out bool madeChanges, ref PlayerDigger.DigResultInfo digResultInfo)
    {
        madeChanges = false;
        // Both outputs are reset first, so the ChangeSize branch and any mode not listed report no
        // changes and an empty result.
        digResultInfo = default;

        switch (this.type)
        {
            case TerrainManipulator.Mode.Add: // left
                madeChanges |= PlayerDigger.instance.TryManipulateTerrain(this, out digResultInfo);
                break;
            case TerrainManipulator.Mode.Subtract: // right
                madeChanges |= PlayerDigger.instance.TryCutTerrain(this, out digResultInfo, tick);
                break;
            case TerrainManipulator.Mode.ChangeSize: // right+shift
                PlayerDigger.instance.ChangeBrushSize(this);
                break;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ValidateMOLEShape()
    {
        // ChangeSize is always rejected, so an action validated on the host never reaches the
        // ChangeSize branch of ManipulateTerrain.
        if (this.type == TerrainManipulator.Mode.ChangeSize) return false;
        // The size must lie in PlayerDigger's inclusive minSize to maxSize range.
        if ((this.currentSize < PlayerDigger.instance.minSize || this.currentSize > PlayerDigger.instance.maxSize)) {
            return false;
        }

        switch (this.shape)
        {
            case Shape.Invalid: return false;
            case Shape.Sphere:
                {
                    // get intMin, intMax for sphere center and brush size
                    // get bounding boxes from total coordinates in box from (-originPt) to (originPt)
                    int originPt = PlayerDigger.instance.maxSize;

                    // Example with maxSize 4, center (10.8, 10, 10) and size 2: the center
                    // truncates to (10, 10, 10) and shifts to (6, 6, 6), intMin becomes (-6,-6,-6)
                    // + (6,6,6) = (0,0,0), and intMax becomes (-2,-2,-2) + (6,6,6) = (4,4,4).
                    // centerPt itself is overwritten, so a second call would shift it again.
                    this.centerPt = new Vector3Int((int)this.centerPt.x, (int)this.centerPt.y, (int)this.centerPt.z) - new Vector3Int(originPt, originPt, originPt);

                    this.intMin = new Vector3Int(-this.currentSize, -this.currentSize, -this.currentSize) - new Vector3Int(originPt, originPt, originPt);
                    this.intMax = new Vector3Int(this.currentSize, this.currentSize, this.currentSize) - new Vector3Int(originPt, originPt, originPt);

                    this.intMin += new Vector3Int((int)this.centerPt.x, (int)this.centerPt.y, (int)this.centerPt.z);
                    this.intMax += new Vector3Int((int)this.centerPt.x, (int)this.centerPt.y, (int)this.centerPt.z);
                    break;
                }
            case Shape.Cube:
                {
                    // Doubling, adding one, then halving with a floor gives back the same value
                    // for non-negative sizes. For example, 3 gives 7 and then floor(3.5) = 3, so
                    // the box spans center ±3 on each axis.
                    this.currentSize = 2 * this.currentSize + 1;
                    this.currentSize = Mathf.FloorToInt(this.currentSize / 2f);

                    this.intMin = new Vector3Int((int)this.centerPt.x, (int)this.centerPt.y, (int)this.centerPt.z) - new Vector3Int(this.currentSize, this.currentSize, this.currentSize);
                    this.intMax = new Vector3Int((int)this.centerPt.x, (int)this.centerPt.y, (int)this.centerPt.z) + new Vector3Int(this.currentSize, this.currentSize, this.currentSize);
                    break;
                }
            case Shape.Cylinder:
                {
                    int originPt = PlayerDigger.instance.maxSize;

                    this.centerPt = new Vector3Int((int)this.centerPt.x, (int)this.centerPt.y, (int)this.centerPt.z) - new Vector3Int(originPt, originPt, originPt);

                    // The y terms cancel before the center is added, so intMin.y and intMax.y both
                    // equal the shifted center's y. That makes the bounds one layer tall, while x
                    // and z span ±currentSize.
                    this.intMin = new Vector3Int(-this.currentSize, originPt, -this.currentSize) - new Vector3Int(originPt, originPt, originPt);
                    this.intMax = new Vector3Int(this.currentSize, originPt, this.currentSize) - new Vector3Int(originPt, originPt, originPt);

                    this.intMin += new Vector3Int((int)this.centerPt.x, (int)this.centerPt.y, (int)this.centerPt.z);
                    this.intMax += new Vector3Int((int)this.centerPt.x, (int)this.centerPt.y, (int)this.centerPt.z);
                    break;
                }
            default: return false;
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return String.Format("typ: {0}, pos: {1},({2}, {3}, {4}), curSize: {5}, shape: _{6}_", this.type, this.centerPt, this.intMin.x, this.intMin.y, this.intMin.z, this.currentSize, shape);
    }
    /// <summary>
    /// Invalid is the first member, so a shape left at its default value fails validation.
    /// </summary>
    public enum Shape {
        Invalid,
        Sphere,
        Cube,
        Cylinder
    }
}
