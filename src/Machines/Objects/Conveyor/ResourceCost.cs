/*
 * Serializable value holding a single integer metal cost.
 */
using System;

[Serializable]
public struct ResourceCost
{
  public int metalCost;
}
