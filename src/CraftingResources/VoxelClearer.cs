using UnityEngine;

public class VoxelClearer : MonoBehaviour
{
    public const byte dirtType = 1;
}
