/*
 * Sets the Animator's "Working" flag from the scanner's activation state, and plays
 * needPowerEffect while the scanner is inactive. A flag tracks whether the effect is playing so
 * Play and Stop are called only on changes.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class SonarScannerVisuals : MachineVisuals<SonarScannerInstance, SonarScannerDefinition>
{
  [SerializeField]
  public ParticleSystem needPowerEffect;
  public bool needPowerEffectIsPlaying;
  /// <summary>
  /// Also sets the scan radius in SonarScannerInstance.GetScanRadius.
  /// </summary>
  public const float MAX_SCALE_SIZE = 10f;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void UpdateVisuals(ref SonarScannerInstance machineInstance, float dt)
    {
      this.GetComponent<Animator>().SetBool("Working", machineInstance.IsMachineActivated());
      // Stops the effect once the scanner turns on. Otherwise it starts the effect once while the
      // scanner is off.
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
