using System;
using UnityEngine;

[Serializable]
public class TerrainManipulator_SubtractMode : TerrainManipulatorMode
{
    [SerializeField] public GameObject mainObj;

    public int _numTargetVoxels;
    public bool isUsing = false;

    public override TerrainManipulator.Mode type => TerrainManipulator.Mode.Subtract;
    public override int numTargetVoxels => _numTargetVoxels;

    public override void OnUse(bool notFirstFrame, TerrainManipulator parentObj)
    {
        isUsing = true;
    }

    public override void OnStopUsing()
    {
        isUsing = false;
    }

    public override void OnTurnOff()
    {
        isUsing = false;
    }

    public override void OnTurnOn()
    {

    }

    public override void Refresh(bool isUsing, bool isOn)
    {
        if (mainObj != null)
        {
            mainObj.SetActive(isOn);
        }
    }
}
