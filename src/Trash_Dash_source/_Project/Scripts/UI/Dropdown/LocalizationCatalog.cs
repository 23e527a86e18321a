/// <summary>
/// GetTerm returns the given term unchanged; no lookup happens here.
/// </summary>
public static class LocalizationCatalog {
  public static string GetTerm(string term) {
    return term;
  }
}
