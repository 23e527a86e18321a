using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds a list of console components and an integer logsModule.
/// </summary>
public class ShipManager
{
    public List<MonoBehaviour> consoles = new List<MonoBehaviour>();

    public int logsModule;
}
