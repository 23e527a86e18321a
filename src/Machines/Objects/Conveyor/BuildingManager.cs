/*
 * Lazily created singleton that attaches a GridManager when it creates itself, and rebuilds a
 * saved constructable from its type id, grid corner and yaw.
 */
using UnityEngine;

public class BuildingManager : MonoBehaviour
{
  public static BuildingManager _instance;

  public static BuildingManager instance
  {
    get
    {
      if (_instance == null)
      {
        _instance = new GameObject("BuildingManager").AddComponent<BuildingManager>();
        // gm is set only when this getter creates the object; a BuildingManager made any other way
        // keeps whatever gm it was given.
        _instance.gm = _instance.gameObject.AddComponent<GridManager>();
      }
      return _instance;
    }
  }

  public static bool populateFixQueued;

  public GridManager gm;

  public GenericMachineInstanceRef ManuallyBuildSavedConstructable(int buildType, Vector3Int gridMin, int gridYaw)
  {
    SaveState.BuildableSaveData saveData = new SaveState.BuildableSaveData { buildType = buildType, gridMin = gridMin, _gridYaw = gridYaw };
    // The cast expects the id to map to a BuilderInfo; any other resource type throws.
    return ((BuilderInfo)SaveState.GetResInfoFromId(buildType)).BuildGenericInstanceFromSave(saveData);
  }

  public GlobalFrobbableData globalFrobbableData;
  public bool buildingDebug;
}
