/*
 * Drives the staged build animation for a conveyor belt segment, turning a progress value into
 * one-shot particle, light, power and screenshake events. AdditionalBeltEffectSetup gives the
 * segment its slice of a multi-belt build and folds the steady phase into the main lifetime.
 * SetupEffect then clears the one-shot flags and may switch off local power when deconstructing.
 * UpdateEffect is called repeatedly with progress and fires each stage once its timing is reached.
 * The bool fields carry state between those calls so each stage fires once, which is why a reused
 * effect has to pass through SetupEffect again.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeltBuildEffect : BuildEffect
{
    [Tooltip("Point Light that emits from the rising build effect plane")]
    public Light buildPlaneLight;
    [Tooltip("Color Gradient over lifetime of the Point Light that emits from the rising build effect plane")]
    public Gradient buildPlaneLightColor;
    [Tooltip("Range over lifetime of the Point Light that emits from the rising build effect plane")]
    public AnimationCurve buildPlaneLightRange;

    [Space(10)]
    [Tooltip("Rising build effect plane's particle system")]
    public ParticleSystem buildPlanePS;
    public ParticleSystem fallingCubesPS;
    /// <summary>
    /// Curved progress at or above which the build plane particles stop and its light is switched
    /// off.
    /// </summary>
    [Range(0,1)]
    public float buildPlaneParticleKillSwitchTiming;
    /// <summary>
    /// Curved progress at or above which the falling cube particles stop emitting.
    /// </summary>
    [Range(0,1)]
    public float cubeParticleKillSwitchTiming;

    [Tooltip("Spark burst effect that plays in stage 5")]
    public ParticleSystem buildCompletePS;
    [Tooltip("Timing of Spark burst effect that plays in stage 5")]
    [Range(0,1)]
    public float buildCompleteTiming;

    [Tooltip("Drop and Smoke effect that plays in stage 6")]
    public ParticleSystem dropPS;
    [Tooltip("Timing of Drop and Smoke effect that plays in stage 6")]
    [Range(0, 1)]
    public float dropTiming;

    [Space(10)]
    public float screenshakeStrength;
    [Range(0,1)]
    public float screenshakeTiming;

    [Space(10)]
    [Tooltip("Progress Curve for the effect. Linear line means play as normal, but tweak the curve to say prolong the ending of the effect")]
    public AnimationCurve progressCurve;

    [Space(10)]
    [Tooltip("Time it takes for the rising build plane effect to go from bottom to top")]
    [Range(0, 1)]
    public float positionLerpDuration;

    /// <summary>
    /// Created lazily on the first UpdateEffect call when still null.
    /// </summary>
    public MaterialPropertyBlock propBlock;

    /// <summary>
    /// started and killed flags are set when a stage fires on progress; turnedOff flags are set
    /// when the console becomes active; SetupEffect resets all of them.
    /// </summary>
    public bool startedCubeParticles = false;
    public bool killedCubeParticles = false;
    public bool turnedOffCubeParticles = false;

    public bool startedBuildPlaneParticles = false;
    public bool killedBuildPlaneParticles = false;
    public bool turnedOffBuildPlaneParticles = false;

    public bool playedComplete = false;
    public bool turnedOffCompleteParticles = false;

    public bool playedDrop = false;

    public bool triggeredScreenshake = false;

    /// <summary>
    /// When true, UpdateEffect aims the falling cubes opposite the belt's direction.
    /// </summary>
    public bool buildBackwards = false;
    /// <summary>
    /// startProgress and endProgress hold this segment's share of the whole build in the range 0 to
    /// 1.
    /// </summary>
    public float startProgress;
    public float endProgress;

    public MachineInstanceRef<ConveyorInstance> instRef;

    /// <summary>
    /// Splits one build across numBelts segments so each covers an equal slice, and resets the
    /// timer so the effect starts from zero.
    /// </summary>
    public void AdditionalBeltEffectSetup(List<Renderer> renderers, int numBelts, int beltIndex, bool buildBackwards, MachineInstanceRef<ConveyorInstance> instRef)
    {
        this.startProgress = 0;
        this.endProgress = 1;

        // Example: numBelts 4, beltIndex 2 gives 0.25 per belt, so start 0.5 and end 0.75; with
        // one belt (or none) the range stays 0 to 1.
        float progressPerBelt = 1 / (float)numBelts;

        if(numBelts > 1)
        {
            // The first and last segments are pinned to exactly 0 and 1 so float rounding in the
            // multiplication cannot leave a gap at either end.
            if(beltIndex == 0)
                this.startProgress = 0;
            else
                this.startProgress = progressPerBelt * beltIndex;

            if (beltIndex == numBelts - 1)
                this.endProgress = 1;
            else
                this.endProgress = progressPerBelt * (beltIndex + 1);
        }

        // Folding the steady phase into the main lifetime removes the hold at the end; zeroing it
        // afterwards means a second call adds nothing more.
        lifetime += steadyLifetime;
        steadyLifetime = 0;

        lifetimeWhileErasing += steadyLifetimeWhileErasing;
        steadyLifetimeWhileErasing = 0;

        this.buildBackwards = buildBackwards;

        this.instRef = instRef;

        curTime = 0;
    }

    /// <summary>
    /// Deactivates each effect's game object so no particle keeps rendering; the light's parent is
    /// disabled so the whole light rig goes with it.
    /// </summary>
    public override void DisableAllParticles()
    {
        base.DisableAllParticles();

        buildCompletePS.gameObject.SetActive(false);

        dropPS.gameObject.SetActive(false);

        buildPlanePS.gameObject.SetActive(false);
        buildPlaneLight.transform.parent.gameObject.SetActive(false);

        fallingCubesPS.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears every one-shot flag so a pooled effect replays all stages from the start.
    /// </summary>
    public override void SetupEffect(List<Renderer> renderers, bool isErasing, BuilderInfo info)
    {
        startedCubeParticles = false;
        killedCubeParticles = false;
        turnedOffCubeParticles = false;

        startedBuildPlaneParticles = false;
        killedBuildPlaneParticles = false;
        turnedOffBuildPlaneParticles = false;

        playedComplete = false;
        turnedOffCompleteParticles = false;

        playedDrop = false;

        triggeredScreenshake = false;

        if (instRef.builderInfo != null)
        {
            if(instRef.builderInfo is ConveyorDefinition def)
            {
                // A conveyor that powers other machines has its local power visuals switched off
                // while it is being deconstructed; the drop stage in UpdateEffect switches them
                // back on.
                if (def.PowersOtherMachines && info.deconstructing)
                {
                    ref ConveyorInstance inst = ref instRef.Get();

                    inst.assignedVisuals.Localpower(false);
                }
            }
        }    
    }

    /// <summary>
    /// Each call remaps progress through progressCurve, then fires every stage whose timing has
    /// been passed and whose flag is still clear. Stages do not depend on each other, so one large
    /// progress jump can fire several of them in the same frame.
    /// </summary>
    public override void UpdateEffect(float uncurvedProgress, List<Renderer> renderers, BuilderInfo info)
    {
        if(propBlock == null)
            propBlock = new MaterialPropertyBlock();

        // Keeps the first BeltShapeVisuals found among the renderers; later matches do not replace
        // it.
        BeltShapeVisuals beltShapeVisuals = null;
        for (int i = 0; i < renderers.Count; i++)
        {
            if (beltShapeVisuals == null)
            {
                beltShapeVisuals = renderers[i].GetComponent<BeltShapeVisuals>();
            }
        }

        if (progressCurve != null)
        {
            // Every timing below is compared against this curved value. Example: if the curve maps
            // 0.5 to 0.8 and buildCompleteTiming is 0.8, the spark burst fires at half the real
            // progress.
            uncurvedProgress = progressCurve.Evaluate(uncurvedProgress);
        }

        if(!isInInactiveMode)
        {
            // Nothing plays while deleting, so removal shows no build stages.
            if(!info.deleting)
            {
                //start it up
                if (!startedBuildPlaneParticles)
                {
                    if (buildPlanePS != null)
                        buildPlanePS.Play();

                    if (buildPlaneLight != null)
                        buildPlaneLight.enabled = true;

                    // Reverses the cube direction, using the visuals' forward axis for ordinary
                    // belts or the stored scroll direction for scroll belts.
                    if (buildBackwards)
                    {
                        if (info.instance is IConveyerSetter<ConveyorInstance> setter)
                        {
                            ref var inst = ref setter.conveyorInstance;

                            if (inst.useScrollBelt == false)
                                fallingCubesPS.gameObject.transform.forward = -inst.assignedVisuals.transform.forward;
                            else
                                fallingCubesPS.gameObject.transform.forward = -inst.scrollDirectionVisualRef;
                        }
                    }
                                
                    startedBuildPlaneParticles = true;
                }

                //start it up
                if (!startedCubeParticles)
                {
                    fallingCubesPS.Play();
                    startedCubeParticles = true;
                }

                //stop it when needed
                if (!killedBuildPlaneParticles)
                {
                    // Stop lets existing plane particles finish while no new ones are emitted,
                    // unlike the SetActive(false) cut below.
                    if (uncurvedProgress >= buildPlaneParticleKillSwitchTiming)
                    {
                        if (buildPlanePS != null)
                            buildPlanePS.Stop();

                        if (buildPlaneLight != null)
                            buildPlaneLight.enabled = false;

                        killedBuildPlaneParticles = true;
                    }
                }

                //stop it when needed
                if (!killedCubeParticles)
                {
                    if (uncurvedProgress >= cubeParticleKillSwitchTiming)
                    {
                        fallingCubesPS.Stop();

                        killedCubeParticles = true;
                    }
                }

                //kill it immediately when needed (Games stops and we are left over)
                if (fallingCubesPS != null)
                {
                    if (!turnedOffCubeParticles)
                    {
                        // When the console is active, the cube particles are cut at once by
                        // deactivating their object, whatever the progress.
                        if (GlobalGameManagerScript.console.activeState)
                        {
                            fallingCubesPS.gameObject.SetActive(false);
                            turnedOffCubeParticles = true;
                        }
                    }
                }

                //kill it immediately when needed (Games stops and we are left over)
                if (buildPlanePS != null)
                {
                    if (!turnedOffBuildPlaneParticles)
                    {
                        if (GlobalGameManagerScript.console.activeState)
                        {
                            buildPlanePS.gameObject.SetActive(false);
                            turnedOffBuildPlaneParticles = true;
                        }
                    }
                }

                //start it up
                if (!playedComplete)
                {
                    // The spark burst emits 100 particles directly instead of playing the system;
                    // the flag is set only when the system exists.
                    if (uncurvedProgress >= buildCompleteTiming)
                    {
                        if (buildCompletePS != null)
                        {
                            buildCompletePS.Emit(100);

                            playedComplete = true;
                        }
                    }
                }

                //play a particle burst on given frame
                if (!playedDrop)
                {
                    // If dropPS is missing, playedDrop stays false, so the power-on call below
                    // runs again on every later frame.
                    if (uncurvedProgress >= dropTiming)
                    {
                        if (dropPS != null)
                        {
                            dropPS.Emit(100);

                            playedDrop = true;
                        }

                        if(beltShapeVisuals != null)
                            beltShapeVisuals.assignedVisuals.Localpower(true);
                    }
                }

                //kill it immediately when needed (Games stops and we are left over)
                if (buildCompletePS != null)
                {
                    if (!turnedOffCompleteParticles)
                    {
                        if (GlobalGameManagerScript.console.activeState)
                        {
                            buildCompletePS.gameObject.SetActive(false);
                            turnedOffCompleteParticles = true;
                        }
                    }
                }

                // Shake fires once per setup and only while the console is inactive; raising
                // currentlyScreenshaking informs the base effect that a shake is running.
                if (uncurvedProgress >= screenshakeTiming)
                {
                    if (screenshakeStrength != 0)
                    {
                        if (!triggeredScreenshake)
                        {
                            if(!GlobalGameManagerScript.console.activeState)
                            {
                                if (Conveyor_Screenshake_Script.BuildingInProgressList == null)
                                    Conveyor_Screenshake_Script.BuildingInProgressList = new Dictionary<Color32, bool>();

                                if (Conveyor_Screenshake_Script.screenshakeObj == null)
                                    Conveyor_Screenshake_Script.screenshakeObj = GameObject.FindObjectOfType<Conveyor_Screenshake_Script>();

                                // Marks the local player's colour as building only if that key is
                                // already in the shared dictionary; no new entry is added here.
                                if (Conveyor_Screenshake_Script.BuildingInProgressList.ContainsKey(GameManagerScript.PlayerColourScript.playerColour))
                                    Conveyor_Screenshake_Script.BuildingInProgressList[GameManagerScript.PlayerColourScript.playerColour] = true;

                                if (Conveyor_Screenshake_Script.screenshakeObj != null)
                                    Conveyor_Screenshake_Script.screenshakeObj.TriggerExplosionCluster(screenshakeStrength, screenshakeStrength * 0.1f, 10);

                                triggeredScreenshake = true;

                                currentlyScreenshaking = true;
                            }                           
                        }
                    }
                }
            }
        }
    }
}
