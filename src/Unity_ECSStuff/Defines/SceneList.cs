using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// A list of scenes the player can travel to.
/// </summary>
[CreateAssetMenu(fileName = "SceneList", menuName = "Defines/Scene List", order = 2)]
public class SceneList:ScriptableObject
{
    /// <summary>
    /// Scenes are listed by name, so renaming a scene requires updating this list.
    /// </summary>
    public List<string> sceneNames;
}
