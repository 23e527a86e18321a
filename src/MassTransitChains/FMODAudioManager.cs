/*
 * Keeps a last-in, first-out pool of sequenced audio sources, so the most recently returned source
 * is the first one a Pop yields.
 */
using System.Collections.Generic;

public static class FMODAudioManager {
    public static readonly Stack<FMODAudioSource> sequencedSourcePool = new Stack<FMODAudioSource>();

    public static void ReturnSequencedSourceToPool(FMODAudioSource source) {
        sequencedSourcePool.Push(source);
    }
}
