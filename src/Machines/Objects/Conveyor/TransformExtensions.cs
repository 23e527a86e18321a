/*
 * Breadth-first collection of a transform and all its descendants, root first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pumpkin.Conveyors
{
  public static class TransformExtensions
  {
    public static List<Transform> GetAllChildrenAndSelf(this Transform root)
    {
      var result = new List<Transform> { root };
      // result grows while it is walked, so the index loop reaches every child added.
      for (int i = 0; i < result.Count; i++)
      {
        foreach (Transform child in result[i])
          result.Add(child);
      }
      return result;
    }
  }
}
