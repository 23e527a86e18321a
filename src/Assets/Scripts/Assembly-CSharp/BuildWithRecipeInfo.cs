/*
 * Build payload that extends the simple build fields with a recipe number.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class BuildWithRecipeInfo : SimpleBuildInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public BuildWithRecipeInfo() { }

    public int recipe;
}
