/// <summary>
/// Groups eight integer constants, 0 through 7, so call sites can use names instead of raw numbers.
/// </summary>
public static class CustomSave
{
    public const int GENERIC_STRING = 0;
    public const int GENERIC_VALUE = 1;
    public const int QUEST_KEY_ITEM = 2;
    public const int QUEST_TIER = 3;
    public const int QUEST_TIMER = 4;
    public const int GENERIC_CAMERA_POS = 5;
    public const int GENERIC_CAMERA_ROT = 6;
    public const int COMPLETE_RESEARCH_SCAN = 7;
}
