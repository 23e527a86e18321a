/*
 * A ScriptableObject asset that holds each named sound effect for building, erasing and menu UI as
 * a PlayableAudioClip field, each exposed through a read-only property named like the field
 * without its leading underscore. Reflection over the declared PlayableAudioClip fields yields
 * those underscore-free names, which AudioManager turns into a string-to-clip lookup table. The
 * static instance is filled in from AudioManager.Start, so it is null before that runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Lets the asset be created from the editor's Create menu under Defines; the fields below are
/// filled in per asset in the inspector.
/// </summary>
[CreateAssetMenu(fileName = "Audio Defines", menuName = "Defines/Audio Defines")]
public class AudioDefines : ScriptableObject
{
    #region Inspector


    [Header("Building UX SFX")]
    [SerializeField] public PlayableAudioClip _enterBuildMode;
    [SerializeField] public PlayableAudioClip _exitBuildMode;
    [SerializeField] public PlayableAudioClip _buildModeIdle;
    [Space(10)]
    [SerializeField] public PlayableAudioClip _moveBuildingOnGrid;
    [SerializeField] public PlayableAudioClip _rotateBuildingOnGrid;
    [Space(10)]
    [SerializeField] public PlayableAudioClip _buildClick;
    [SerializeField] public PlayableAudioClip _buildError;
    [SerializeField] public PlayableAudioClip _secondaryBuildClick;
    [SerializeField] public PlayableAudioClip _buildGoBack;
    [SerializeField] public PlayableAudioClip _buildSmall;
    [SerializeField] public PlayableAudioClip _buildLarge;
    [Space(10)]
    [SerializeField] public PlayableAudioClip _enterEraseMode;
    [SerializeField] public PlayableAudioClip _exitEraseMode;
    [SerializeField] public PlayableAudioClip _eraseModeIdle;

    [SerializeField] public PlayableAudioClip _eraseClick;
    [SerializeField] public PlayableAudioClip _eraseObject;
    [Header("UI SFX")]
    [SerializeField] public PlayableAudioClip _error;
    [Space(10)]
    [SerializeField] public PlayableAudioClip _mainMenu_NavigateTickFast;
    [SerializeField] public PlayableAudioClip _mainMenu_NavigateTickSlow;
    [SerializeField] public PlayableAudioClip _mainMenu_ClickOption;
    [SerializeField] public PlayableAudioClip _mainMenu_GoBack;
    [SerializeField] public PlayableAudioClip _mainMenu_StartGame;
    #endregion

    #region Properties
    /// <summary>
    /// Property names equal the field names minus the underscore, which is the same string
    /// GetAllAudioClipFieldNames produces.
    /// </summary>
    public PlayableAudioClip enterBuildMode { get { return _enterBuildMode; } }
    public PlayableAudioClip exitBuildMode { get { return _exitBuildMode; } }
    public PlayableAudioClip buildModeIdle { get { return _buildModeIdle; } }
    public PlayableAudioClip moveBuildingOnGrid { get { return _moveBuildingOnGrid; } }
    public PlayableAudioClip rotateBuildingOnGrid { get { return _rotateBuildingOnGrid; } }
    public PlayableAudioClip buildClick { get { return _buildClick; } }
    public PlayableAudioClip buildError { get { return _buildError; } }
    public PlayableAudioClip secondaryBuildClick { get { return _secondaryBuildClick; } }
    public PlayableAudioClip buildGoBack { get { return _buildGoBack; } }
    public PlayableAudioClip buildSmall { get { return _buildSmall; } }
    public PlayableAudioClip buildLarge { get { return _buildLarge; } }
    public PlayableAudioClip enterEraseMode { get { return _enterEraseMode; } }
    public PlayableAudioClip exitEraseMode { get { return _exitEraseMode; } }
    public PlayableAudioClip eraseModeIdle { get { return _eraseModeIdle; } }
    public PlayableAudioClip eraseClick { get { return _eraseClick; } }
    public PlayableAudioClip eraseObject { get { return _eraseObject; } }
    public PlayableAudioClip error { get { return _error; } }
    public PlayableAudioClip mainMenu_NavigateTickFast { get { return _mainMenu_NavigateTickFast; } }
    public PlayableAudioClip mainMenu_NavigateTickSlow { get { return _mainMenu_NavigateTickSlow; } }
    public PlayableAudioClip mainMenu_ClickOption { get { return _mainMenu_ClickOption; } }
    public PlayableAudioClip mainMenu_GoBack { get { return _mainMenu_GoBack; } }
    public PlayableAudioClip mainMenu_StartGame { get { return _mainMenu_StartGame; } }
    #endregion

    #region Singleton 
    /// <summary>
    /// Assigned from AudioManager.Start rather than by this class, so the instance property returns
    /// null until an AudioManager has started.
    /// </summary>
    public static AudioDefines _instance;
    public static AudioDefines instance
    {
        get
        {
            return _instance;
        }
    }
    #endregion

    #region InstanceMethods
    public List<string> GetAllAudioClipFieldNames()
    {
        List<string> audioClipTypeNames = new List<string>();
        foreach (var field in GetAllFieldInfo())
        {
            // Drops the first character, the underscore, so _buildClick becomes buildClick;
            // AudioManager.CompileAudioClipLookup adds the underscore back to find the field
            // again.
            audioClipTypeNames.Add(field.Name.Substring(1));
        }
        return audioClipTypeNames;
    }
    public FieldInfo[] GetAllFieldInfo()
    {
        // DeclaredOnly limits the search to fields written in this class, public or not, and
        // leaves out inherited ScriptableObject members.
        FieldInfo[] fields = GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        // Compares the exact type, so a field declared as the PlayableAudioClipVariants subclass
        // would not be returned; every field here is declared as PlayableAudioClip.
        return fields.Where(x => x.FieldType == typeof(PlayableAudioClip)).ToArray();
    }
    #endregion
}
