/*
 * Asset holding the tutorial quest list, trigger-zone tags and quest marker names; it also creates
 * progression conditions from type names, and instance loads it from Resources on every read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Tutorial Defines", menuName = "Defines/Tutorial Defines")]
public class TutorialDefines : ScriptableObject
{
    [SerializeField] public List<QuestData> _questData;
    public List<QuestData> questData
    {
        get { return _questData; }
    }

    [SerializeField] public List<string> _triggerZoneTags;
    public List<string> triggerZoneTags
    {
        get { return _triggerZoneTags; }
    }

    [SerializeField] public List<string> _questMarkers;
    public List<string> questMarkers
	{
        get { return _questMarkers; }
	}

    public IEnumerable<Type> allProgressionConditions;

    /// <summary>
    /// Type.GetType must be able to resolve the name, and the type needs a public parameterless
    /// constructor; an unresolved name gives null, and Activator.CreateInstance then throws.
    /// </summary>
    public ProgressionCondition GetProgressionConditionFromTypeName(string typeName)
    {
        Type t = Type.GetType(typeName);

        return (ProgressionCondition)Activator.CreateInstance(t);
    }

    public static TutorialDefines _instance;

    public static TutorialDefines instance
    {
        get
        {
            return Resources.Load<TutorialDefines>("Tutorial Defines");
        }
    }
}
