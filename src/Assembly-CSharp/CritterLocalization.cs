/// <summary>
/// Supplies a single fixed label string for the multiple-resources case.
/// </summary>
public static class CritterLocalization
{
  public static string multipleResources => "Multiple Resources";
}
