/// <summary>
/// String paths of the FMOD VCAs for master, music, ambience, all effects, UI, machine, tool,
/// player and voice audio.
/// </summary>
public static class RFConstants
{
    public const string MASTER_OVERRIDE_VCA_GUID = "vca:/Master";
    public const string MUSIC_OVERRIDE_VCA_GUID = "vca:/Music";
    public const string AMBIENCE_VCA_GUID = "vca:/Ambience";
    public const string ALLSFX_VCA_GUID = "vca:/AllSFX";
    public const string UISFX_VCA_GUID = "vca:/UISFX";
    public const string MACHINESFX_VCA_GUID = "vca:/MachineSFX";
    public const string TOOLSFX_VCA_GUID = "vca:/ToolSFX";
    public const string PLAYERSFX_VCA_GUID = "vca:/PlayerSFX";
    public const string VO_OVERRIDE_VCA_GUID = "vca:/VO";
}
