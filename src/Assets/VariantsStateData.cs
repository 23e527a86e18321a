using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;

#if UNITY_EDITOR
using UnityEditor;
#endif

[CreateAssetMenu]
public class VariantsStateData : ScriptableObject
{
    public const string ASSET_PATH = "Assets/Data/VariantsStateData/Variants State Data.asset";


    [Serializable]
    public struct Entry
    {
        [SerializeField]
        [HideInInspector]
        public string _name;

        [Tooltip("Which building does this variant belong to")]
        public BuilderInfo BuilderInfo;

        [Tooltip("Corresponds to the variant's Game Object name inside the Machine Template")]
        public string VariantName;

        [Tooltip("Whether this variant should be included in the game, and in the build.\nIf this is FALSE then the variant will be excluded from the game when baking the template's data.")]
        public bool IsAvailable;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnValidate(int index)
        {
            _name = BuilderInfo == null ? VariantName : $"{BuilderInfo.name} | {VariantName}";
        }
    }

    [SerializeField]
    public List<Entry> _variants;


    [MethodImpl(MethodImplOptions.NoInlining)]
    public static VariantsStateData Editor_GetInstance()
    {
#if UNITY_EDITOR
        return AssetDatabase.LoadAssetAtPath<VariantsStateData>(ASSET_PATH);
#else
        return default;
#endif
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryGetIsVariantAvailableInGame(BuilderInfo builderInfo, string variantName, out bool isAvailable)
    {
        foreach (var variant in _variants)
        {
            if (variant.BuilderInfo != builderInfo)
                continue;

            if (variant.VariantName != variantName)
                continue;

            isAvailable = variant.IsAvailable;
            return true;
        }

        isAvailable = default;
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnValidate()
    {
        for (int i = 0; i < _variants.Count; i++)
        {
            var variant = _variants[i];

            variant.OnValidate(i);

            _variants[i] = variant;
        }
    }
}
