/*
 * Planter visuals: parents for growing-plant effects and two lists of plant mesh matrix indices.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlanterVisuals : MachineVisuals<PlanterInstance, PlanterDefinition>
{
    [Space(10f)]
    public List<Transform> growingPlantFXParents;

    public List<int> plantMeshMatrixIndices;
    public List<int> plantMeshDynamicMatrixIndices;
}
