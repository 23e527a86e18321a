/// <summary>
/// The static current instance is null until Init replaces it with a default one.
/// </summary>
public class AppSettings
{
    public static AppSettings current;

    public bool hasSeenTrademarkScreen;

    public static void Init()
    {
        current = new AppSettings();
    }
}
