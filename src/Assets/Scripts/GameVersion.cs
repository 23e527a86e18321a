public class GameVersion
{
    public string build = SaveState.BUILD_VERSION_INFO;
    public string version = RFLib_DotNet_2018.VERSION_INFO;
}
