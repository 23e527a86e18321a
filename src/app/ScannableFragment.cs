using System.Runtime.CompilerServices;
using UnityEngine;

public class ScannableFragment : MonoBehaviour
{
    public bool markedScanned;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMarkedScanned()
    {
        markedScanned = true;
    }
}
