using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using NaughtyAttributes;

#if UNITY_EDITOR
using UnityEditor;

using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using RedefineUtility;
using Debug = UnityEngine.Debug;
#endif

public class ArtAssetAudit : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining), Button]
    public void RunAudit()
    {
#if UNITY_EDITOR
        System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();

        // gather all assets of a given type
        string[] assetGuids = AssetDatabase.FindAssets("t:material");
        string[] assetResourcePaths = new string[assetGuids.Length];

        int assetsOverDrawWarningThreshold = 0;
        Dictionary<Transform, int> overdrawCounter = new Dictionary<Transform, int>();

        for (int i = 0; i < assetGuids.Length; ++i)
        {
            string guid = assetGuids[i];

            string path = AssetDatabase.GUIDToAssetPath(guid);

            Material mat = AssetDatabase.LoadAssetAtPath<Material>(path);

            var shaderPath = AssetDatabase.GetAssetPath(mat.shader);
            var text = File.Exists(shaderPath) ? File.ReadAllText(shaderPath) : string.Empty;

            if (text.Contains("ColorMask 0"))
            {
                List<Renderer> renderers = new List<Renderer>();

                Util.FindObjectsByTypeAll(renderers);

                // search object hierachy for prefabs matching the asset url
                foreach (var renderer in renderers)
                {
                    if (renderer.sharedMaterials.Contains(mat))
                    {
                        Transform p = renderer.transform;

                        while (p.parent != null && PrefabUtility.IsAnyPrefabInstanceRoot(p.parent.gameObject))
                        {
                            p = p.parent;
                        }

                        int count;
                        if (!overdrawCounter.TryGetValue(p, out count))
                        {
                            overdrawCounter.Add(p, 0);
                        }
                        overdrawCounter[p] = count + 1;
                    }
                }
            }

            if (Regex.Matches(text, "tex2D").Count >= 6)
            {
                UnityEngine.Debug.LogWarning("The material " + mat + " is a very big texture (if this is a particle material - ignore this warning).");
            }
        }

        overdrawCounter = overdrawCounter.OrderByDescending(kvp => kvp.Value).ToDictionary(k => k.Key, v => v.Value);

        List<KeyValuePair<Transform, int>> overdrawCounterList = overdrawCounter.ToList();

        SortAndTrim(overdrawCounterList, (x, y) =>
        {
            return y.Value.CompareTo(x.Value);
        }, 10);

        StringBuilder overdrawPrefabsBuilder = new StringBuilder();
        overdrawPrefabsBuilder.AppendLine("Prefabs with the most translucent overdraw objects: ");
        foreach (var pair in overdrawCounterList)
        {
            overdrawPrefabsBuilder.Append($"{pair.Key.name}; overdraw count: {pair.Value}");
            overdrawPrefabsBuilder.AppendLine();
        }

        UnityEngine.Debug.Log(overdrawPrefabsBuilder);

        sw.Stop();
        Debug.Log($"Took: {((float)sw.ElapsedTicks / 10000)}ms");
#endif
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RunUIObjectReport()
    {
#if UNITY_EDITOR
        Canvas canvas = FindAnyObjectByType<Canvas>();
        if (!canvas)
            return;
        Transform parent = canvas.transform;

        Dictionary<GameObject, int> uiObjectListForSort = new Dictionary<GameObject, int>();

        var children = parent.GetComponentsInChildren<Transform>(true);

        foreach (var child in children)
        {
            var rt = child.GetComponent<RectTransform>();
            if (!rt)
                continue;

            int count = CountOfAllObjectsUpTree(child);

            uiObjectListForSort.Add(child.gameObject, count);
        }

        var ordered = uiObjectListForSort.OrderBy(kv => kv.Value);

        int totalCount = 0;

        StringBuilder sb = new StringBuilder();
        foreach (var x in ordered)
        {
            totalCount += CountOfObjectsFromRect(x.Key.transform);

            Debug.Log(x.ToString());

            var img = x.Key.GetComponent<UnityEngine.UI.Image>();

            if (img)
            {
                sb.AppendLine($"{x.Value} overdraw, {totalCount} incurred for {x.Key.name} @ {x.Key.transform.position}");
                sb.Append("sprite: " + (img.sprite ? img.sprite.name : "none"));
                sb.AppendLine();
            }
            else
            {
                sb.AppendLine($"{x.Value} overdraw, {totalCount} incurred for {x.Key.name} @ {x.Key.transform.position} no image...");
            }
        }

        Debug.LogWarning($"Total overdraw worst-case for this anchor: {totalCount} FROM JORDAN'S VERY US-CENTRIC, RESOLUTION-DEPENDENT SCREEN RESOLUTION CHECK");

        Debug.LogError(sb);
#endif
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    public static void SortAndTrim<T>(List<T> list, Comparison<T> comparer, int maxCount)
    {
        list.Sort(comparer);
        if (maxCount < list.Count)
        {
            list.RemoveRange(maxCount, list.Count - maxCount);
        }
    }
}
