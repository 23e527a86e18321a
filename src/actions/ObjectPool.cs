/*
 * Reuses inactive instances of one prefab, kept in a stack. Getting an object pops the most
 * recently returned one, or instantiates a new one, and then activates it. Returning an object
 * deactivates it and pushes it back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;

[Serializable]
public class ObjectPool
{
    public GameObject prefab;
    public Stack<GameObject> pooledObjects = new Stack<GameObject>();

    [MethodImpl(MethodImplOptions.NoInlining)] public GameObject GetObject()
    {
        GameObject obj = pooledObjects.Count > 0 ? pooledObjects.Pop() : UnityEngine.Object.Instantiate(prefab);
        obj.SetActive(true);
        return obj;
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void ReturnObject(GameObject obj)
    {
        obj.SetActive(false);
        pooledObjects.Push(obj);
    }
}
