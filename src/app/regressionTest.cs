/*
 * Static switches for regression test runs, plus a hook that logs when scanning finishes and
 * whether runTest is set.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class regressionTest
{
    public static bool returnAlways;
    public static bool bypassVersionCheck;
    public static bool bypassMsgPackCheck;
    public static bool runTest;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void OnDoneScanning()
    {
        Debug.Log("regression test: done scanning, runTest " + runTest);
    }
}
