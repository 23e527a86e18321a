/*
 * Component that advances an animation clock during streamed machine updates and switches an
 * outline flag on for child renderers.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class MachineAnimComponent : MonoBehaviour {
    public float speed = 1f;
    public float animTime;
    public bool isPlaying;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AnimUpdateStreamed<T, V>(ref StreamedMachineCommonData commonData, ref StreamedMachineData<T, V> streamedData, float dt, bool isAnimsOn)
        where T : struct, IMachineInstance<T, V>, IMachineInstance<T>
        where V : MachineDefinition<T, V> {
        isPlaying = isAnimsOn;
        if (isAnimsOn) {
            // Time advances only while animations are on: dt 0.5 at speed 2 adds 1. The streamed
            // data arguments are not read.
            animTime += dt * speed;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RenderOutline() {
        // A single new block sets _OutlineOn to 1; applying it replaces any property block each
        // renderer already had.
        var outlineBlock = new MaterialPropertyBlock();
        outlineBlock.SetFloat("_OutlineOn", 1f);
        // Includes renderers on this object itself; inactive children are skipped by the default
        // search.
        foreach (var r in GetComponentsInChildren<Renderer>()) {
            r.SetPropertyBlock(outlineBlock);
        }
    }
}
