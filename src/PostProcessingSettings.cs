/*
 * Keeps the bloom and ambient occlusion intensity of one post-process volume in step with the game
 * settings. Start subscribes to the two change events, and OnDestroy unsubscribes while the
 * settings instance still exists. Each handler reads the stored value and rescales it into the
 * effect's intensity when the profile has that effect.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PostProcessingSettings : MonoBehaviour
{
    [SerializeField] public PostProcessVolume postProcessingVolume;
        
    public void Start()
    {
        GameSettings.instance.OnBloomChanged += OnBloomChanged;
        GameSettings.instance.OnAmbientOcclusionChanged += OnAmbientOcclusionChanged;
    }

    public void OnDestroy()
    {
        if (!General.IsNull(GameSettings.instance))
        {
            GameSettings.instance.OnBloomChanged -= OnBloomChanged;
            GameSettings.instance.OnAmbientOcclusionChanged -= OnAmbientOcclusionChanged;
        }
    }
    
    public void OnBloomChanged()
    {
        Bloom bloom;
        
        float strength = GameSettings.instance.GetValue<float>("bloom");
        
        if (postProcessingVolume.profile.TryGetSettings(out bloom))
        {
            // A setting of 150 maps to an intensity of 2.5, since the divisor is 150 / 2.5 = 60; a
            // setting of 75 gives 1.25.
            bloom.intensity.Override(strength / (150 / 2.5f));
        }
    }
    
    public void OnAmbientOcclusionChanged()
    {
        AmbientOcclusion ambientOcclusion;
        
        float strength = GameSettings.instance.GetValue<float>("ambientOcclusion");
        
        if (postProcessingVolume.profile.TryGetSettings(out ambientOcclusion))
        {
            // The divisor here is 150 / 0.5 = 300, so a setting of 150 gives an intensity of 0.5.
            ambientOcclusion.intensity.Override(strength / (150 / 0.5f));
        }
    }
}
