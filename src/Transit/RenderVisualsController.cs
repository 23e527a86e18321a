/*
 * Lazily created registry of visual prefabs, addressed by their index in a list. When a definition
 * is asked for its index, its prefab is registered on first use. After that its index stays fixed
 * and is used later for instantiation.
 */
using System.Collections.Generic;
using UnityEngine;

public class RenderVisualsController {
    private static RenderVisualsController _main;
    public static RenderVisualsController main => _main ??= new RenderVisualsController();

    public List<GameObject> loadedVisuals = new List<GameObject>();

    public class VisualsDefinition {
        public GameObject prefab;

        public int index => main.IndexOfLoaded(prefab);
    }

    public int IndexOfLoaded(GameObject prefab) {
        // Linear search. A prefab not yet in the list is appended and gets the next index, so the
        // third new prefab gets 2.
        int index = loadedVisuals.IndexOf(prefab);
        if (index < 0) {
            loadedVisuals.Add(prefab);
            index = loadedVisuals.Count - 1;
        }
        return index;
    }

    public GameObject GetVisualsFromLoadedDefinition(int index) {
        // The index must come from an earlier registration, or the list lookup throws.
        return Object.Instantiate(loadedVisuals[index]);
    }
}
