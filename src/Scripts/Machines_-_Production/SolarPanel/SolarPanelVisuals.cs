/*
 * Turns each panel toward the orientation of its nearest SolarEntity, a few degrees at a time. It
 * also provides the nearest-entity search that SolarPanelInstance runs each tick.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class SolarPanelVisuals : MachineVisuals<SolarPanelInstance, SolarPanelDefinition>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void UpdateVisuals(ref SolarPanelInstance machineInstance, float dt)
    {
        if (machineInstance.nearestEntity == null)
            return;
        Vector3 up = machineInstance.commonInfo.transform.up;

        // Starts from the entity's forward direction. If that is almost exactly opposite the
        // panel's up, it uses the panel's right instead.
        Vector3 xAxis = machineInstance.nearestEntity.transform.forward;
        if (Vector3.Dot(xAxis, up) < -0.9999f)
            xAxis = machineInstance.commonInfo.transform.right;

        Vector3 zAxis = Vector3.forward;

        if (myDef.objectPlacementOverrides.useXForward)
        {
            xAxis = Vector3.forward;

            float dot = Vector3.Dot(machineInstance.nearestEntity.transform.right, xAxis);
            // Uses world forward as x, and takes z as the entity's right with its component along
            // x removed.
            zAxis = machineInstance.nearestEntity.transform.right - xAxis * dot;
        }
        else if (myDef.objectPlacementOverrides.useYForward)
        {
            float dot = Vector3.Dot(machineInstance.nearestEntity.transform.forward, xAxis);

            zAxis = machineInstance.nearestEntity.transform.forward - xAxis * dot;

            // x is negated after z has been built from the unflipped x.
            xAxis = -xAxis;
        }
        else
        {
            float dot = Vector3.Dot(machineInstance.nearestEntity.transform.forward, xAxis);
            zAxis = machineInstance.nearestEntity.transform.forward - xAxis * dot;
        }

        // Normalizes z and makes x perpendicular to it. The cross product then completes a
        // right-handed basis for LookRotation.
        Vector3.OrthoNormalize(ref zAxis, ref xAxis);
        Vector3 yAxis = Vector3.Cross(zAxis, xAxis);

        Quaternion targetRot = Quaternion.LookRotation(zAxis, yAxis);

        // Turns by at most 2.5 * dt degrees per call, for example 0.05 degrees at dt 0.02.
        machineInstance.commonInfo.transform.rotation = Quaternion.RotateTowards(
            machineInstance.commonInfo.transform.rotation,
            targetRot,
            2.5f * dt
        );
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static SolarEntity FindNearestSolarEntity(Vector3 position, out float distanceModdedPower)
    {
        SolarEntity nearest = null;
        distanceModdedPower = 0f;
        float nearestDistance = float.MaxValue;
        // Scans every SolarEntity in the scene on each call.
        foreach (SolarEntity entity in FindObjectsOfType<SolarEntity>())
        {
            float distance = Vector3.Distance(position, entity.transform.position);
            // Skips entities beyond their own radius or not strictly closer, so a tie keeps the
            // earlier entity.
            if (distance > entity.powerRadius || distance >= nearestDistance)
                continue;
            nearest = entity;
            nearestDistance = distance;
            // Factor = 1 - distance / radius, for example 20 at radius 50 gives 0.6. A radius of 0
            // only passes at distance 0 and gives 1.
            distanceModdedPower = entity.powerRadius > 0f ? 1f - distance / entity.powerRadius : 1f;
        }
        return nearest;
    }
}
