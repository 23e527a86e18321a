using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PostProcessingSettings : MonoBehaviour
{
    [SerializeField] public PostProcessVolume postProcessingVolume;
        
    public void Start()
    {
        Settings.instance.OnBloomChanged += OnBloomChanged;
        Settings.instance.OnAmbientOcclusionChanged += OnAmbientOcclusionChanged;
    }

    public void OnDestroy()
    {
        if (!General.IsNull(Settings.instance))
        {
            Settings.instance.OnBloomChanged -= OnBloomChanged;
            Settings.instance.OnAmbientOcclusionChanged -= OnAmbientOcclusionChanged;
        }
    }
    
    public void OnBloomChanged()
    {
        Bloom bloom;
        
        float strength = Settings.instance.GetValue<float>("bloom");
        
        if (postProcessingVolume.profile.TryGetSettings(out bloom))
        {
            bloom.intensity.Override(strength / (150 / 2.5f));
        }
    }
    
    public void OnAmbientOcclusionChanged()
    {
        AmbientOcclusion ambientOcclusion;
        
        float strength = Settings.instance.GetValue<float>("ambientOcclusion");
        
        if (postProcessingVolume.profile.TryGetSettings(out ambientOcclusion))
        {
            ambientOcclusion.intensity.Override(strength / (150 / 0.5f));
        }
    }
}
