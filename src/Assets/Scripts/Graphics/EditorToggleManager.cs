/*
 * Component holding an editor toggle for bezier curve lines; whichever instance runs Awake last
 * becomes the static instance.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class EditorToggleManager : MonoBehaviour
{
    public static EditorToggleManager instance;

    public bool showBezierCurveLinesInEditor;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        instance = this;
    }
}
