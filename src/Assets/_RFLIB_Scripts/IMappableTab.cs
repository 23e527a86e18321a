/// <summary>
/// Contract for a tab that can be opened through OpenITab.
/// </summary>
public interface IMappableTab
{
    void OpenITab();
}
