/*
 * Fills the per-instance GPU transform and color buffers for monorail depots according to the
 * update mode, holding a lock on instanceReferences while writing.
 */
using UnityEngine;

public class MonorailDepotMachineList : MachineInstanceList<TransitDepotInstance, TransitDepotDefinition> {
    public override void RunVisualUpdates(GPUI_Manager.MachineGpuiUpdateType updateMode, GPUI_Manager.MachineGpuiUpdateType clearMode, float dt){
        { //Transfsorm and color updates
            // None writes a zero matrix and zero color. All writes identity with the full machine
            // color. Any other mode writes the definition's render matrix with the grey color.
            var transformMat = updateMode == GPUI_Manager.MachineGpuiUpdateType.None ? Matrix4x4.zero : (
                updateMode == GPUI_Manager.MachineGpuiUpdateType.All ? Matrix4x4.identity : myDef.renderGPUIMatrix
            );
            var cleanTransformMat = myDef.renderGPUIMatrix;

            var colorVec = updateMode == GPUI_Manager.MachineGpuiUpdateType.None ? Vector4.zero : (
                updateMode == GPUI_Manager.MachineGpuiUpdateType.All ? myDef.machineColorVec : myDef.machineGreyVec
            );
            var cleanColorVec = myDef.machineColorVec;

            lock (instanceReferences) {
                for(uint i=0;i<curCount;++i) {
                    var localIdx = machineIDToListIndex[i];
                    if(localIdx < _transformUpdateFlags.Length) {
                        // Instances flagged as cleared always get the definition's normal matrix
                        // and color, whatever the mode. Indices beyond the buffer length are
                        // skipped.
                        if(localIdx < clearedInstanceFlags.Length && clearedInstanceFlags[(int)localIdx]) {
                            _transformUpdateFlags[localIdx] = cleanTransformMat;
                            _colorUpdateFlags[localIdx] = cleanColorVec;
                        } else {
                            _transformUpdateFlags[localIdx] = transformMat;
                            _colorUpdateFlags[localIdx] = colorVec;
                        }
                    }
                }

            
                // In None mode every tracked instance also drops its rendering components, and the
                // reference list is emptied.
                if(updateMode == GPUI_Manager.MachineGpuiUpdateType.None && instanceReferences.Count > 0) {
                    for(uint i=0;i<instanceReferences.Count;++i) {
                        instanceReferences[(int)i].ClearRenderingDescComponents();
                    }
                    instanceReferences.Clear();
                }
            }
        }
    }
}
