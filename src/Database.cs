/*
 * Type-keyed component cache that returns the cached component if it still exists. Otherwise it
 * finds one in the scene or creates a new game object holding one, then caches the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Database
{
    public static Dictionary<Type, Component> entries = new Dictionary<Type, Component>();

    public static T Get<T>() where T : Component
    {
        if (entries.TryGetValue(typeof(T), out Component entry) && entry != null)
        {
            return (T)entry;
        }
        T found = UnityEngine.Object.FindObjectOfType<T>();
        if (found == null)
        {
            found = new GameObject(typeof(T).Name).AddComponent<T>();
        }
        entries[typeof(T)] = found;
        return found;
    }
}
