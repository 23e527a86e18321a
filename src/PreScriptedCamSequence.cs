using System;

/// <summary>
/// Serializable camera sequence type with no fields of its own.
/// </summary>
[Serializable]
public class PreScriptedCamSequence
{
}
