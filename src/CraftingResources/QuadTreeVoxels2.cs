/*
 * Component with a lazily created primary instance plus a static registry of every live instance,
 * each storing its own level settings.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class QuadTreeVoxels2 : MonoBehaviour
{
    public static QuadTreeVoxels2 _instance;
    public static readonly List<QuadTreeVoxels2> Instances = new List<QuadTreeVoxels2>();

    public static QuadTreeVoxels2 Instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Unity's null check also treats a destroyed primary as null, so a new one is created.
            // Its Awake already registers it and sets the field before the assignment here.
            if (_instance == null)
            {
                _instance = new GameObject("QuadTreeVoxels2").AddComponent<QuadTreeVoxels2>();
            }
            return _instance;
        }
    }

    public int yLevel;
    public float detail = 1f;
    public float level;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        // The first component to awaken becomes primary, and later ones only join the registry.
        if (_instance == null)
        {
            _instance = this;
        }
        Instances.Add(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        // Only the registry entry is removed; the primary field is left as it is.
        Instances.Remove(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetLevel(float newLevel)
    {
        level = newLevel;
    }
}
