using System.Collections.Generic;
using UnityEngine;

public static class NetworkMap
{
    public static Dictionary<uint, GameObject> machines = new Dictionary<uint, GameObject>();
}
