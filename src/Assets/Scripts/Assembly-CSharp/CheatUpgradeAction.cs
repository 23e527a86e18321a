public class CheatUpgradeAction : NetworkAction
{
    public CheatUpgradeInfo info;
}
