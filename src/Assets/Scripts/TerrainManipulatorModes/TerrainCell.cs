/*
 * One terrain voxel: its grid coordinate and a fill amount byte.
 */
using UnityEngine;

public class TerrainCell
{
    public Vector3Int coord;
    public byte fillAmount;
}
