using System;
using UnityEngine;

#if UNITY_EDITOR
using System.Diagnostics;
using UnityEditor;
using Debug = UnityEngine.Debug;
#endif

[CreateAssetMenu(fileName = "EditorUniqueIdMapper", menuName = "Defines/Editor Unique Id Mapper", order = 1)]
public class EditorUniqueIdMapper : ScriptableObject
{
    public EditorUniqueIdMapping resources = default;
    public EditorUniqueIdMapping schematicsRecipeEntries = default;
    public EditorUniqueIdMapping unlocks = default;
    public EditorUniqueIdMapping upgrades = default;
    public EditorUniqueIdMapping gatedDoorConfigurations = default;
    public EditorUniqueIdMapping narrativeEntries = default;
    public EditorUniqueIdMapping databankEntries = default;
    public EditorUniqueIdMapping databankCategories = default;
    public EditorUniqueIdMapping knowledgePanelEntries = default;
    public EditorUniqueIdMapping keyItemEntries = default;
    public EditorUniqueIdMapping schematicsHeaderEntries = default;
    public EditorUniqueIdMapping schematicsSubHeaderEntries = default;
    public EditorUniqueIdMapping quests = default;
    public EditorUniqueIdMapping streamableDataEntries = default;

    public static EditorUniqueIdMapper _instance;
    public static EditorUniqueIdMapper instance
    {
        get
        {
            if (_instance == null)
            {
#if UNITY_EDITOR
                _instance = AssetDatabase.LoadAssetAtPath<EditorUniqueIdMapper>("Assets/Prefabs/EditorUniqueIDMapper.asset");
#endif
            }
            return _instance;
        }
    }

    public static void TryUpdateData()
    {
#if UNITY_EDITOR
        Stopwatch sw = Stopwatch.StartNew();

        EditorUniqueIdMapper mapper = instance;

        mapper.resources.UpdateData(Singleton.GameData.Instance.resources);
        mapper.schematicsRecipeEntries.UpdateData(Singleton.GameData.Instance.schematicsRecipeEntries);
        mapper.unlocks.UpdateData(Singleton.GameData.Instance.unlocks);
        mapper.upgrades.UpdateData(Singleton.GameData.Instance.upgrades);
        mapper.gatedDoorConfigurations.UpdateData(Singleton.GameData.Instance.gatedDoorConfigurations);
        mapper.narrativeEntries.UpdateData(Singleton.GameData.Instance.narrativeEntries);
        mapper.databankEntries.UpdateData(Singleton.GameData.Instance.databankEntries);
        mapper.databankCategories.UpdateData(Singleton.GameData.Instance.databankCategories);
        mapper.knowledgePanelEntries.UpdateData(Singleton.GameData.Instance.knowledgePanelEntries);
        mapper.keyItemEntries.UpdateData(Singleton.GameData.Instance.keyItemEntries);
        mapper.schematicsHeaderEntries.UpdateData(Singleton.GameData.Instance.schematicsHeaderEntries);
        mapper.schematicsSubHeaderEntries.UpdateData(Singleton.GameData.Instance.schematicsSubHeaderEntries);
        mapper.quests.UpdateData(Singleton.GameData.Instance.quests);
        mapper.streamableDataEntries.UpdateStreamableDataEntries(EditorDefines.instance.takenStreamableGUIDs);

        MarkDirty(mapper, mapper.resources, mapper.schematicsRecipeEntries, mapper.unlocks, mapper.upgrades,
            mapper.gatedDoorConfigurations, mapper.narrativeEntries, mapper.databankEntries, mapper.databankCategories,
            mapper.knowledgePanelEntries, mapper.keyItemEntries, mapper.schematicsHeaderEntries,
            mapper.schematicsSubHeaderEntries, mapper.quests, mapper.streamableDataEntries);

        AssetDatabase.SaveAssets();
        AssetDatabase.Refresh();

        sw.Stop();
        Debug.Log($"Update Editor Unique ID Mapper Data Took: {sw.Elapsed.ToString()}");
#endif
    }

#if UNITY_EDITOR
    private static void MarkDirty(params object[] targets)
    {
        foreach (object target in targets)
        {
            if (target is UnityEngine.Object obj && obj != null)
                EditorUtility.SetDirty(obj);
        }
    }
#endif

    [Serializable]
    public class DebugMappingInfo
    {
        public EditorUniqueIdMapping data;
    }
}
