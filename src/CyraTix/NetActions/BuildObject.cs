/*
 * Component carrying build data, whose cost list of resource stacks starts empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildObject : MonoBehaviour
{
    public BuildData data;

    [Serializable]
    public class BuildData
    {
        public List<ResourceStack> buildCost = new List<ResourceStack>();
    }
}
