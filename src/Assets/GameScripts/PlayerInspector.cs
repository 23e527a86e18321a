/*
 * Each frame casts a ray from the player camera to find the voxel being looked at, and hides every
 * inspector panel when neither a voxel nor a frobbable is targeted. The machine, destructible and
 * scannable hit fields are public and are written by the interaction raycast.
 */
using UnityEngine;

public class PlayerInspector : MonoBehaviour
{
    [SerializeField] public Transform playerCamera;
    [SerializeField] public LayerMask collisionLayers;

    [Space(10)]
    [SerializeField] public float voxelandMaxDistance;
    [SerializeField] public float oreMaxDistance;
    [SerializeField] public float glowMushroomMaxDistance;
    [Space(10)]

    [Header("Scanner Specific")]
    [SerializeField] public ScannerInfo scannerInfo;
    public GameObject curInspected;

    /// <summary>
    /// Searches the scene for an InspectorUI on every access instead of caching it.
    /// </summary>
    public InspectorUI ui { get { return FindObjectOfType<InspectorUI>(); } }
    public VoxelMaterial voxelHit { get { return _voxelHit; } }
    public GenericMachineInstanceRef machineHit { get { return _machineHit; } }
    public DestructibleData destructibleHit { get { return _destructibleHit; } }
    public ScannableData scannableHit { get { return _scannableHit; } }
    public Frobbable frobbableHit { get { return frobbable; } }

    public VoxelMaterial _voxelHit;
    public Vector3Int _voxCoord;
    public GenericMachineInstanceRef _machineHit;
    public DestructibleData _destructibleHit;
    public ScannableData _scannableHit;
    public Frobbable frobbable;

    public void LateUpdate()
    {
        Vector3Int coord = new Vector3Int();
        bool voxelHit = GetHitVoxelCoord(out coord);

        if (!voxelHit && frobbable == null)
        {
            ui.HideAllInspectors();
        }
    }

    public bool GetHitVoxelCoord(out Vector3Int hitVoxCoord)
    {
        Vector3 rayOrigin;
        Vector3 rayDir;

        rayOrigin = playerCamera.position;
        rayDir = playerCamera.forward;

        RaycastHit hit;
        if (Physics.Raycast(rayOrigin, rayDir, out hit, voxelandMaxDistance, collisionLayers))
        {
            // Pushes the point mineRadius units into the surface, against the hit normal, so the
            // coordinate lands inside the hit voxel. Example: a hit at (10.3, 5.2, 3.9) on an
            // upward normal with mineRadius 0.5 gives (10, 4, 3) after the 0.51 drop; truncation
            // moves negative components toward zero.
            Vector3 voxOffsDir = (VoxelManager.instance.mineRadius * hit.normal) * -1f;

            Vector3 pos = hit.point + (voxOffsDir);
            hitVoxCoord = new Vector3Int((int)(pos.x), (int)(pos.y - 0.51f), (int)(pos.z));

            return true;
        }

        hitVoxCoord = new Vector3Int(0, 0, 0);
        return false;
    }
}
