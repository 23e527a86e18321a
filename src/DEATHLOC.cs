/// <summary>
/// Static holder of a single doubleLogged flag.
/// </summary>
public static class DEATHLOC
{
    public static bool doubleLogged;
}
