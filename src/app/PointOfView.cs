/*
 * Holds the current primary action component on whichever instance woke last.
 */
using UnityEngine;

public class PointOfView : MonoBehaviour
{
    public static PointOfView instance;

    public MonoBehaviour currentPrimaryAction;

    public void Awake()
    {
        instance = this;
    }
}
