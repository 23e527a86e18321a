/*
 * Scene component that registers itself as instance on Awake and holds setPlatform.
 */
using UnityEngine;

public class TestOverrides : MonoBehaviour
{
    public static TestOverrides instance;

    public bool setPlatform;

    public void Awake()
    {
        instance = this;
    }
}
