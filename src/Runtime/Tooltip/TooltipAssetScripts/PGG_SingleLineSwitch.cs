using UnityEngine;

/// <summary>
/// Custom property attribute specifically used by the PGG characters. All properties using this attribute are booleans.
/// </summary>
public class PGG_SingleLineSwitch : PropertyAttribute
{
    /// <summary>
    /// These are public fields with no constructor, so values are set with named arguments where
    /// the attribute is used, e.g. [PGG_SingleLineSwitch(Width = 40)].
    /// </summary>
    public string PropName;
    public int Width;
    public string PropTooltip;
    public int LabelWidth;
    public int UpPadding;
}

/// <summary>
/// Custom property attribute specifically used by the PGG characters. All properties using this attribute are colors.
/// </summary>
public class PGG_FieldPresetSwitch : PropertyAttribute
{
    /// <summary>
    /// PGG_FieldPresetSwitchRange inherits these fields and adds From and To.
    /// </summary>
    public string PropName;
    public string PropTooltip;
    public int LabelWidth;
}

/// <summary>
/// Custom property attribute specifically used by the PGG characters. All properties using this attribute are floats.
/// </summary>
public class PGG_FieldPresetSwitchRange : PGG_FieldPresetSwitch
{
    public float From;
    public float To;
}

/// <summary>
/// Custom property attribute specifically used by the PGG characters. All properties using this attribute are ints.
/// </summary>
public class PGG_SingleLineSelector : PropertyAttribute
{
    /// <summary>
    /// An array, so one attribute can list several property names.
    /// </summary>
    public string[] PropNames;
    public int Width;
    public string PropTooltip;
    public int LabelWidth;
    public int UpPadding;
}

/// <summary>
/// Custom property attribute specifically used by the PGG characters. Currently for opacity shift
/// </summary>
public class PGG_SingleLineTwoProperties : PropertyAttribute
{
    public string PropName;
    public int LabelWidth;
    public int SecLabelWidth; //Width for second property label
    public int MiddlePadding; //Padding between properties
    public int UpPadding;
    public int AddSecondPropWidth; //Width to give existing property for added property
}
