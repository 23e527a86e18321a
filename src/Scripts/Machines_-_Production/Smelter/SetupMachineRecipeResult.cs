/// <summary>
/// Pairs a recipe with an error message as the result of setting up a machine recipe.
/// </summary>
public struct SetupMachineRecipeResult
{
    public SchematicsRecipeData recipe;
    public string errorMessage;
}
