/*
 * Lazily created singleton component that stores ResourceClass values by name, with a lookup and
 * an add that writes the changed value back into the dictionary.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ResourcesManager : MonoBehaviour
{
    private static ResourcesManager _instance;

    public static ResourcesManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject(nameof(ResourcesManager)).AddComponent<ResourcesManager>();
            }
            return _instance;
        }
    }

    public Dictionary<string, ResourceClass> resourceClasses = new Dictionary<string, ResourceClass>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryGetResourceClass(string name, out ResourceClass resourceClass)
    {
        return resourceClasses.TryGetValue(name, out resourceClass);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Add(ref ResourceClass resourceClass, float amount)
    {
        // Because the struct comes by ref, the caller's copy also gets the new amount; the
        // dictionary entry under its name is then replaced or created.
        resourceClass.amount += amount;
        resourceClasses[resourceClass.name] = resourceClass;
    }
}
