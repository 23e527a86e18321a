/*
 * Marks itself completed when Unity calls Awake on the component.
 */
using UnityEngine;

public class LocalizationInit : MonoBehaviour
{
    public bool HasBeenCompleted;

    public void Awake()
    {
        HasBeenCompleted = true;
    }
}
