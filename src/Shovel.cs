/*
 * Equipment whose dirt mesh is visible only while it carries a load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Shovel : Equipment {
    public string customName;

    [SerializeField] public MeshRenderer dirtRenderer;
    [SerializeField] public float range;

    public VoxelMaterial currentLoad;

    public Vector3 dugCamAngles;
    public Vector3 dugPlayerPosition;
    public Vector3 dugCoord;

    /// <summary>
    /// Runs each update, so the dirt mesh follows currentLoad changes by the next update.
    /// </summary>
    public override void OnUpdate() {
        dirtRenderer.enabled = currentLoad != null;
    }
}
