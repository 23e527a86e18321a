/*
 * Serializable pair of a resource name and a float amount.
 */
using System;

[Serializable]
public struct ResourceClass
{
    public string name;
    public float amount;
}
