/*
 * A ScriptableObject with a scanned flag, where isUnscanned is always its negation.
 */
using UnityEngine;

public class ScannableCategory : ScriptableObject
{
    public bool isScanned;

    public bool isUnscanned => !isScanned;
}
