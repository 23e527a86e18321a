using System;

[Serializable]
public abstract class MultiBuildInfo : NetworkBuildInfo {
    public abstract int GetQuantityToBuild();
}
