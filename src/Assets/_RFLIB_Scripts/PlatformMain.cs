// Plain stand-in for the game's platform layer: this machine is a PC running the Steam build.
public static class PlatformMain
{
    public static Platform platform = new Platform { ID = Platform.PlatformEnum.Steam };
}
