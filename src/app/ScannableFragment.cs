/*
 * Tracks a scanned mark that is set one way only and a detection flag that can be set and cleared.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class ScannableFragment : MonoBehaviour
{
    public bool markedScanned;
    public bool detected;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMarkedScanned()
    {
        markedScanned = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryDetect()
    {
        // Detection is refused once the fragment is scanned or already detected, so it can be
        // detected only once until TryRemoveDetection clears the flag.
        if (detected || markedScanned)
            return false;
        detected = true;
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryRemoveDetection()
    {
        // Returns false when the fragment was not detected, so only a real change reports true.
        if (!detected)
            return false;
        detected = false;
        return true;
    }
}
