/*
 * Contract for machine definitions that expose axle ports. It gives port length bounds, torque
 * output, the port count, and the set coordinates, availability and local position of each port.
 * Those last three depend on the GridInfo placement that is passed in.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IDefinitionWithAxlePorts
{
    int PortLengthMin { get; }
    int PortLengthMax { get; }
    int GetTorqueProduction();
    int GetNumAvailablePorts();
    IEnumerable<Vector3Int> GetAxlePortSetCoordinates(GridInfo gridInfo);
    bool IsPortAvailable(int portIndex, GridInfo gridInfo);
    Vector3 GetAxlePortLocalPosition(int portIndex, GridInfo gridInfo);
}
