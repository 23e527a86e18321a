/*
 * Value type describing one dig at grid cell (i, j, k): the material placed there, the material it
 * replaced and, optionally, the resource the dig yielded.
 */
using System.Runtime.CompilerServices;
using Steamworks;
using UnityEngine;

public struct NetworkDigAction
{
    public int i;

    public int j;

    public int k;

    public int materialID;

    public int previousMaterial;

    public int resourceType;

    public int resourceQuantity;

    /// <summary>
    /// The uniqueID argument is stored as materialID. resourceType and resourceQuantity start at -1
    /// until WithResources sets them.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public NetworkDigAction(int i, int j, int k, int uniqueID, int prevMaterialID)
    {
        this.i = i;
        this.j = j;
        this.k = k;
        this.materialID = uniqueID;
        this.previousMaterial = prevMaterialID;
        this.resourceType = -1;
        this.resourceQuantity = -1;
    }

    /// <summary>
    /// Changes the fields of the value it is called on and returns a copy. Example: new
    /// NetworkDigAction(1, 2, 3, 7, 4).WithResources(5, 10) yields materialID 7, previousMaterial
    /// 4, resourceType 5 and resourceQuantity 10.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public NetworkDigAction WithResources(int oreType, int quantity)
    {
        this.resourceType = oreType;
        this.resourceQuantity = quantity;
        return this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return string.Concat(new object[]
        {
            "Dig {i: ",
            this.i,
            ", j: ",
            this.j,
            ", k: ",
            this.k,
            ", materialID:",
            this.materialID,
            ", previousMaterial:",
            this.previousMaterial,
            ", resourceType:",
            this.resourceType,
            ", resourceQuantity:",
            this.resourceQuantity,
            "}"
        });
    }
}
