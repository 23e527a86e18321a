/*
 * Caches one runtime post-processing profile per name, so every caller asking for that name gets
 * the same editable copy rather than the volume's own profile asset. On a miss, GetDynamicProfile
 * clones the volume's profile, or creates a blank one if the volume has none.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace DormeLin.HotPot.Gameplay.Systems {
    public static class PostProcessingController {
        public static Dictionary<string, PostProcessProfile> dynamicProfiles = new Dictionary<string, PostProcessProfile>();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static PostProcessProfile GetDynamicProfile(string profileName, PostProcessVolume vol) {
            // The profile == null test uses Unity's overloaded equality, so a cached profile that
            // was destroyed is rebuilt under the same name.
            if(!dynamicProfiles.TryGetValue(profileName, out PostProcessProfile profile) || profile == null) {
                profile = vol.profile != null ? Object.Instantiate(vol.profile) : ScriptableObject.CreateInstance<PostProcessProfile>();
                profile.name = profileName;
                dynamicProfiles[profileName] = profile;
            }
            return profile;
        }
    }
}
