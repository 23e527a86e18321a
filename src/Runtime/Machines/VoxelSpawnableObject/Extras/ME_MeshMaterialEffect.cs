using UnityEngine;

/// <summary>
/// This is my hacky-jank alternative to the multi-mat component because I couldn't figure out how to get that working.\
/// 
/// You can add this to an object and it will swap out / add the indicated material to that object's renderer's mat list
/// whenever that ME effect is active.
/// </summary>
public class ME_MeshMaterialEffect : MonoBehaviour
{
    /// <summary>
    /// The field shares its type's name; C# still resolves Material to the type wherever a type is
    /// expected.
    /// </summary>
    public Material Material;
    public bool IsFirstMaterial = false;
}
