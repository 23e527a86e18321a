/*
 * Lazily created singleton wrapping a map from custom resource ids to default ids. Resource info
 * lookups go to SaveState. Remapping falls back to the id itself when no mapping is registered.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class AllResources {

    public static AllResources _instance;
    public Dictionary<int, int> customToDefaultIds = new Dictionary<int, int>();

    public static AllResources instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get {
            if (_instance == null) {
                _instance = new AllResources();
            }
            return _instance;
        }
    }

    public bool IsUsingCustomResources
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get {
            // An empty map means custom resources count as not in use.
            return customToDefaultIds.Count > 0;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ResourceInfo GetResource(int resId) {
        return SaveState.GetResInfoFromId(resId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int RemapToDefault(int resId) {
        // With {1001: 5} registered, 1001 maps to 5 and 7 stays 7.
        return customToDefaultIds.TryGetValue(resId, out int defaultId) ? defaultId : resId;
    }
}
