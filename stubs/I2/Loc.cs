// Stand-in for I2 Localization's term lookup: no translation tables are shipped, so a term reads as its key.
namespace I2.Loc
{
    public static class Loc
    {
        public static string Get(string term)
        {
            return term;
        }
    }
}
