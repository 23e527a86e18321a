/*
 * Builds and serves a cache of button-prompt glyphs keyed by controller type, Rewired action id,
 * axis range and map category. Init asks Rewired for the first element mapped to each combination
 * for the referenced player, then stores the glyph the matching ControllerDefine returns for it.
 * The lookups index that cache by currentController, which UpdateCurrentController sets from the
 * attached controller. Init must run, and the combination must exist, before a lookup, because the
 * lookups use the indexer and throw on a missing key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

[CreateAssetMenu(fileName = "ControlDefines", menuName = "Defines/Control Defines", order = 2)]
public class ControlDefines : ScriptableObject
{
    public const int KEYBOARD_INDEX = 0;
    public const int XBOX_INDEX = 3;

    public ControllerDefine[] controllerDefines;
    
    /// <summary>
    /// Must equal one of the cache's outer keys, which are ControllerType values cast to int.
    /// </summary>
    [Header("Debug")]
    [Tooltip("Change this to make all button prompts show the appropriate buttons for the selected controller.")]
    public int currentController;
    
    /// <summary>
    /// Levels are controller type, action id, axis range as int and map category, where Init starts
    /// categories at -1. Only Init fills it, and ClearCache empties it.
    /// </summary>
    public readonly Dictionary<int, Dictionary<int, Dictionary<int, Dictionary<int, GlyphInfo>>>> _cachedInfo = new ();
    
    /// <summary>
    /// Returns null when the referenced player's name is empty or whitespace. Otherwise it finds
    /// the Rewired player by that name and returns the first element map for the action and axis
    /// range with no modifier keys.
    /// </summary>
    public Rewired.ActionElementMap GetActionElementMap(Rewired.ControllerType controllerType, int actionId, Rewired.AxisRange axisRange, int mapCategory = -1)
    {
        if (string.IsNullOrWhiteSpace(GameManager.instance.ReferencedPlayer.name))
            return null;
        
        return Rewired.ReInput.players.GetPlayer(GameManager.instance.ReferencedPlayer.name).controllers
                              .maps.GetFirstElementMapWithAction(controllerType, actionId, false, axisRange, Rewired.ModifierKeyFlags.None, mapCategory);
    }

    public GlyphInfo GetGlyphForCurrentController(int rewiredAction, Rewired.AxisRange axisRange, int mapCategory = -1)
    {
        return _cachedInfo[currentController][rewiredAction][(int)axisRange][mapCategory];
    }
    
    /// <summary>
    /// Resolves the action name to an id and reads the Full axis range entry under map category -1.
    /// </summary>
    public GlyphInfo GetGlyphForCurrentController(string rewiredAction)
    {
        // get rewired action id
        var actionId = Rewired.ReInput.mapping.GetActionId(rewiredAction);
        
        return _cachedInfo[currentController][actionId][(int)Rewired.AxisRange.Full][-1];
    }

    /// <summary>
    /// Visits every action, every AxisRange value and each map category index from -1 up to the
    /// category count minus one, for each controller define. Only combinations that have an element
    /// map get an entry, and the first define of a given controller type to fill a key keeps it.
    /// </summary>
    public void Init()
    {
        // iterate across all actions
        for (var i = 0; i < Rewired.ReInput.mapping.Actions.Count; i++)
        {
            // iterate across axis ranges
            for (var j = 0; j < Enum.GetValues(typeof(Rewired.AxisRange)).Length; j++)
            {
                // iterate across map categories
                for (var k = -1; k < Rewired.ReInput.mapping.MapCategories.Count; k++)
                {
                    // get each controller
                    foreach (var controllerDefine in controllerDefines)
                    {
                        var actionElementMap = GetActionElementMap(controllerDefine.controllerType, i, (Rewired.AxisRange)j, k);

                        if (actionElementMap != null)
                        {
                            // store cached info
                            if (!_cachedInfo.ContainsKey((int)controllerDefine.controllerType))
                                _cachedInfo.Add((int)controllerDefine.controllerType, new ());
                            
                            if (!_cachedInfo[(int)controllerDefine.controllerType].ContainsKey(i))
                                _cachedInfo[(int)controllerDefine.controllerType].Add(i, new());
                            
                            if (!_cachedInfo[(int)controllerDefine.controllerType][i].ContainsKey(j))
                                _cachedInfo[(int)controllerDefine.controllerType][i].Add(j, new());
                            
                            if (!_cachedInfo[(int)controllerDefine.controllerType][i][j].ContainsKey(k))
                                _cachedInfo[(int)controllerDefine.controllerType][i][j].Add(k, controllerDefine.GetGlyphForAction(actionElementMap));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keyboard wins when both a keyboard and a joystick are attached. The value -1 means neither
    /// is attached, and lookups then throw because Init never stores that key.
    /// </summary>
    public void UpdateCurrentController()
    {
        if (Rewired.ReInput.controllers.IsControllerAttachedToPlayer(GameManager.instance.ReferencedPlayer.name, Rewired.ControllerType.Keyboard))
            currentController = KEYBOARD_INDEX;
        else if (Rewired.ReInput.controllers.IsControllerAttachedToPlayer(GameManager.instance.ReferencedPlayer.name, Rewired.ControllerType.Joystick))
            currentController = (int)Rewired.ControllerType.Joystick;
        else
            currentController = -1;
    }
    
    public void ClearCache()
    {
        _cachedInfo.Clear();
    }
}
