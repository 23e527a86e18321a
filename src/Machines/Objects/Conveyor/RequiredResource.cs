/*
 * Serializable wrapper around a ResourceCost, exposing its metal cost and a division operator.
 */
using System;
using UnityEngine;

[Serializable]
public struct RequiredResource
{
  public ResourceCost inventory;

  public int metalCost
  {
    get { return inventory.metalCost; }
  }

  public static RequiredResource operator /(RequiredResource cost, int divisor)
  {
    // Rounds up and treats divisors below 1 as 1: cost 10 / 3 gives 4, and 10 / 0 gives 10.
    return new RequiredResource() { inventory = new ResourceCost() { metalCost = Mathf.CeilToInt(cost.inventory.metalCost / (float)Mathf.Max(1, divisor)) } };
  }
}
