/*
 * A Unity asset that stores a build's version strings, its build type and its feature flags, with
 * static helpers that classify a version string by its leading tag.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BuildVersionSetting", menuName = "Defines/Build Version Setting", order = 2)]
public class BuildVersionSetting : ScriptableObject
{
    public string version;
    public BuildVersionSetting.BuildType buildType;
    public string minSupportedVersion;
    /// <summary>
    /// New assets start with the sim-world start flag set, not with None.
    /// </summary>
    public BuildVersionSetting.BuildEnabledState enabledStates = BuildVersionSetting.BuildEnabledState.StartSimWorldOnStart;

    public const string EXPERIMENTAL_TAG = "Exp";
    public const string DEVELOPMENT_TAG = "Dev";
    public const string PRODUCTION_TAG = "Prod";

    public static bool IsVersionExperimental(string version)
    {
        // A null or empty version gives false; otherwise only the prefix is checked, so "Exp1.2"
        // counts as experimental.
        return !string.IsNullOrEmpty(version) && version.StartsWith(EXPERIMENTAL_TAG);
    }

    public static bool IsVersionDevelopmental(string version)
    {
        return !string.IsNullOrEmpty(version) && version.StartsWith(DEVELOPMENT_TAG);
    }

    public static bool IsVersionProduction(string version)
    {
        return !string.IsNullOrEmpty(version) && version.StartsWith(PRODUCTION_TAG);
    }

    public enum BuildType
    {
        Development = 0,
        Production = 1,
        Experimental = 2,
    }

    /// <summary>
    /// Flags values combine bitwise; None (0) means no start behaviors are enabled.
    /// </summary>
    [System.Flags]
    public enum BuildEnabledState
    {
        None = 0,
        StartSimWorldOnStart = 1,
    }
}
