/*
 * Abstract build info for repeated builds: quantity, direction, a progress count and a build
 * quantity defined by subclasses.
 */
using System;

[Serializable]
public abstract class MultiBuildInfo : NetworkBuildInfo {
    public int quantity;
    public int direction;
    public int directionFromNorth;
    public int curCount;

    public abstract int GetQuantityToBuild();
}
