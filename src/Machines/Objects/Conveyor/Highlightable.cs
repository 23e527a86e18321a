/*
 * Component storing whether it is highlighted, set through WhenHighlighted.
 */
using UnityEngine;

public class Highlightable : MonoBehaviour
{
  public bool isHighlighted;

  public void WhenHighlighted(bool highlighted)
  {
    isHighlighted = highlighted;
  }
}
