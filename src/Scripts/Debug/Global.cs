/*
 * Maps each DeactivateStaticObjects cheat subscription to the matching flag on the game manager's
 * PlayerCheats. It returns false whenever no cheats object exists.
 */
namespace Singleton
{
    public static class Global
    {
        public static bool IsCheatEnabled(this DeactivateStaticObjects.CheatSubscription cheatSubscription)
        {
            PlayerCheats cheats = GameManager.instance.cheats;
            if (cheats == null)
            {
                return false;
            }
            if (cheatSubscription == DeactivateStaticObjects.CheatSubscription.Facilities)
            {
                return cheats.disableFacilityStaticObjects;
            }
            if (cheatSubscription == DeactivateStaticObjects.CheatSubscription.ProductionTerminal)
            {
                return cheats.disableProductionTerminalDeco;
            }
            // Any subscription other than Facilities and ProductionTerminal falls through to the
            // water flag.
            return cheats.disableWater;
        }
    }
}
