using System;

[Serializable]
public class HitVoxelAction : NetworkAction
{
    public HitVoxelInfo info;

    public int previousMaterial;
}
