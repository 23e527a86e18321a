using System.Runtime.CompilerServices;
using UnityEngine;

public class SonarScannerVisuals : MachineVisuals<SonarScannerInstance, SonarScannerDefinition>
{
  [SerializeField]
  public ParticleSystem needPowerEffect;
  public bool needPowerEffectIsPlaying;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void UpdateVisuals(ref SonarScannerInstance machineInstance, float dt)
    {
      this.commonInfo.animator.SetBool("Working", machineInstance.IsMachineActivated());
      if (machineInstance.IsMachineActivated() && this.needPowerEffectIsPlaying)
      {
        this.needPowerEffect.Stop();
        this.needPowerEffectIsPlaying = false;
      }
      else
      {
        if (machineInstance.IsMachineActivated() || this.needPowerEffectIsPlaying)
          return;
        this.needPowerEffect.Play();
        this.needPowerEffectIsPlaying = true;
      }
    }
}
