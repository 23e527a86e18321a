using System;
using System.Collections.Generic;
using UnityEngine;

#if UNITY_EDITOR
using System.Diagnostics;
using UnityEditor;
using Debug = UnityEngine.Debug;
#endif

[CreateAssetMenu(fileName = "EditorUniqueIdMapping", menuName = "Defines/Editor Unique Id Mapping", order = 1)]
public class EditorUniqueIdMapping : ScriptableObject
{
    [Tooltip("Prior unique id mappings we want to enforce unique id parity with, via ReassignIdsToMatchPriorReferenceVersion context menu command")]
    public EditorUniqueIdMapping refData;

    [Tooltip("Auto-generated data tracking names, GUID's and unique ids for CSV-generated UniqueIdScriptableObject's")]
    public List<MappingInfo> data;

    [System.Serializable]
    public class MappingInfo : System.IComparable<MappingInfo>, System.IEquatable<MappingInfo>
    {
        public string name;
        public string guid;
        public int id;

        public static int CompareTo(MappingInfo a, MappingInfo b)
        {
            if (a.id < b.id) return -1;
            if (a.id > b.id) return 1;
            return 0;
        }

        public int CompareTo(MappingInfo other)
        {
            return CompareTo(this, other);
        }

        public bool Equals(MappingInfo other)
        {
            return CompareTo(other) == 0;
        }

        public static MappingInfo Create(in UniqueIdScriptableObject obj)
        {
            return new MappingInfo()
            {
                name = obj.name,
                guid = obj.guid,
                id = obj.uniqueId,
            };
        }
    }

    [ContextMenu("Clear")]
    public void Clear()
    {
        data.Clear();
    }

    public void UpdateData<T>(in List<T> sourceList) where T : UniqueIdScriptableObject
    {
        foreach (UniqueIdScriptableObject id in sourceList)
        {
            MappingInfo newMappingInfo = MappingInfo.Create(id);

            if (id.uniqueId < 0)
                UnityEngine.Debug.LogWarning($"UID of {id.uniqueId} represents an explicitly invalid UID", id);

            if (refData != null)
            {
                // check if a new resource is occupying an id that was used in the reference
                int refIndex = refData.data.FindIndex(m => m.id == newMappingInfo.id);
                if (refIndex >= 0 && refData.data[refIndex].guid != newMappingInfo.guid)
                {
                    UnityEngine.Debug.LogError($"Unique ID {newMappingInfo.id} is reused by {newMappingInfo.name} ({newMappingInfo.guid}).  " +
                                $"This ID was previously used for {refData.data[refIndex].name}.  " +
                                $"Try running the Reassign_IDs_To_Match_Reference command which will attempt to fix this error in one go.", id);
                }
            }

            int index = data.FindIndex(e => e.guid == newMappingInfo.guid);
            if (index >= 0)
                data[index] = newMappingInfo;
            else
                data.Add(newMappingInfo);
        }

        data.Sort();
    }

    public void UpdateStreamableDataEntries(in List<string> guids)
    {
        for (int i = 0; i < guids.Count; ++i)
        {
            string guid = guids[i];

            if (data.FindIndex(e => e.guid == guid) < 0)
                data.Add(new MappingInfo() { guid = guid });
        }
    }
}
