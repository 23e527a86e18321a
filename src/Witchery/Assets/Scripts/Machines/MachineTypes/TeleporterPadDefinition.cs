/*
 * Definition for teleporter pads. New instances start at variation 0, and building a pad creates
 * an empty GameObject named after the definition at the pad's world grid position and hands it to
 * the instance before the base build runs.
 */
using UnityEngine;
using Mirror;
using Quaternion = UnityEngine.Quaternion;
using Vector3 = UnityEngine.Vector3;
using Rewired;

public class TeleporterPadDefinition : MachineDefinition<TeleporterPadInstance, TeleporterPadDefinition>
{
    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.TeleporterPad;
    }
    public override void InitInstance(ref TeleporterPadInstance newInstance)
    {
        base.InitInstance(ref newInstance);
        // Set after base initialisation, so every pad uses variation 0 whatever the base chose.
        newInstance.commonInfo.variationIndex = 0;
    }

    public override void OnBuild(MachineInstanceRef<TeleporterPadInstance> instRef, in SaveState.BuildableSaveData saveData)
    {
        GameObject pad = new GameObject(name);
        pad.transform.position = instRef.GetGridInfo().worldGridPosition;
        instRef.Get().SetGameObjReference(pad);
        base.OnBuild(instRef, in saveData);
    }
}
