using System;
using Rewired;
using UnityEngine;
using UnityEngine.U2D;

[CreateAssetMenu(fileName = "ControllerDefine", menuName = "ControllerDefine", order = 3)]
public class ControllerDefine : ScriptableObject
{
    public Rewired.ControllerType controllerType;
    public ControllerDefine       companionDefine;
    public string                 controllerName;
    public string                 controllerGuidString;
    public Guid                   controllerGuid => System.Guid.Parse(controllerGuidString);
    public SpriteAtlas            glyphAtlas;
    public GlyphDefine[]          glyphs;

    public GlyphInfo GetGlyphForAction(ActionElementMap aem)
    {
        var spriteRect = Rect.zero;
        string glyphPath = "";
        string companionPath = "";
        bool foundGlyph = false;
        
        foreach (var glyph in glyphs)
        {
            if (controllerType == ControllerType.Keyboard && glyph.key == aem.keyboardKeyCode)
            {
                foundGlyph = true;
                spriteRect = glyphAtlas.GetSprite(glyph.glyphName).textureRect;
#if UNITY_EDITOR
                glyphPath = UnityEditor.AssetDatabase.GetAssetPath(glyph);
#endif
                if (companionDefine) {
	                foreach (var c in companionDefine.glyphs)
		                if (c.key == glyph.key)
		                {
#if UNITY_EDITOR
			                companionPath = UnityEditor.AssetDatabase.GetAssetPath(c);
#endif
			                break;
		                }
                }
                break;
            }
            else
            {
                var match = false;
                // check all controller axes
                foreach (var axis in glyph.listOfAxes)
                {
                    if (aem.elementType == ControllerElementType.Axis)
                    {
                        if (aem.elementIdentifierId == axis.id && aem.axisContribution == axis.pole) // pole is directional input (positive, negative)
                        {
                            match = true;
                            if (axis.id == (int)XInputDotNetPure.XboxControllerElement.LeftStickRight
                                || axis.id == (int)XInputDotNetPure.XboxControllerElement.LeftStickLeft
                                || axis.id == (int)XInputDotNetPure.XboxControllerElement.LeftStickUp
                                || axis.id == (int)XInputDotNetPure.XboxControllerElement.LeftStickDown)
                            {
                                // if any of these axes from the stick, return rect for LeftStick
                                spriteRect = glyphAtlas.GetSprite("Xbox-Analog-Left").textureRect;
                            }
                            else
                                spriteRect = glyph.GetAnimationFrame(0).textureRect;
                            
                            break;
                        }
                    }
                    else if (aem.elementType == ControllerElementType.Button)
                    {
                        if (axis.id == (Rewired.Windows.Lib.XInput.XboxController.Dpad) && aem.name.Contains("Dpad"))
                        {
                            match = true;
                            spriteRect = glyphAtlas.GetSprite("Xbox-DPAD-" + axis.name).textureRect;
                            break;
                        }
                        else if (aem.elementIdentifierId == axis.id)
                        {
                            match = true;
                            spriteRect = glyphAtlas.GetSprite(glyph.glyphName).textureRect;
                            break;
                        }
                    }
                } 
                if (match)
                {
                    foundGlyph = true;
#if UNITY_EDITOR
                    glyphPath = UnityEditor.AssetDatabase.GetAssetPath(glyph);
#endif
                }
            }
        }
        
        if (!foundGlyph)
            Debug.LogError("Glyph could not found: Controller: " + name + " with text: " + aem.elementIdentifierName);

        return new GlyphInfo
        {
            glyphDefinePath = glyphPath, 
            sprite = glyphAtlas.GetSprite("Xbox-DPAD-Up"), 
            glyphCompanionPath = companionPath,
            glyphRectInSprite = spriteRect
        };
    }
}
