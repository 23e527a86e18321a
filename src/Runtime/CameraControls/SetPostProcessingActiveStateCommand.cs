/*
 * Command that assigns sharedProfile to a post-process volume and enables the volume only when
 * that profile is set.
 */
using UnityEngine.Rendering.PostProcessing;

public class SetPostProcessingActiveStateCommand {
    public PostProcessVolume volume;
    public PostProcessProfile sharedProfile;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public SetPostProcessingActiveStateCommand(PostProcessVolume vol) {
        volume = vol;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Execute() {
        // The constructor stores only the volume, so sharedProfile must be assigned before
        // Execute; a null profile leaves the volume with no profile and disabled.
        volume.profile = sharedProfile;
        volume.enabled = sharedProfile != null;
    }
}
