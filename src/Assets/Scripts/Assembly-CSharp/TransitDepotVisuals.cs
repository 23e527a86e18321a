/*
 * Holds a depot type's visual and audio setup. TransitDepotInstance reads the left and right lift
 * clip data through myDef.visuals, together with timing constants for those animations.
 * CopyInventory fills a debug list with one entry per inventory slot, and CopyAudio registers the
 * four FMOD sources and marks each enabled in the editor.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;

public class TransitDepotVisuals : MachineVisuals<TransitDepotInstance, TransitDepotDefinition>
{
    public List<TransitBatchInstance.BatchInventoryData> DEBUG_inputInventory;
    public List<TransitBatchInstance.BatchInventoryData> DEBUG_outputInventory;

    [SerializeField]
    public MachineAnimations.AnimClipData leftAnimData;

    [SerializeField]
    public MachineAnimations.AnimClipData rightAnimData;

    /// <summary>
    /// Same value as the fixed 2-second AddingCartsBottom wait in UpdateLeftLiftState.
    /// </summary>
    public const float timeForAddingCartsBottom = 2f;

    /// <summary>
    /// Same value as the literal 4.8333335 that TransitDepotInstance adds to its lift countdowns
    /// and ETA offsets.
    /// </summary>
    public const float timeForRaisingLeft = 4.8333335f;

    public const float timeForRemovingCartsTop = 7.4666667f;

    public const float fullAnimLengthLeft = 7.866667f;

    public const float timeActivateCar1Left = 2.0166667f;

    public const float timeActivateCar2Left = 2.7333333f;

    public const float timeActivateCar3Left = 3.4166667f;

    public const float timeDeactivateCar1Left = 7.733333f;

    public const float timeDeactivateCar2Left = 7.8f;

    public const float timeDeactivateCar3Left = 7.866667f;

    public const float timeForLoweringRight = 1.1833333f;

    public const float timeForRemovingCartsBottom = 3.5166667f;

    public const float timeForRaisingRight = 4.95f;

    public const float fullAnimLengthRight = 7.4333334f;

    public const float timeActivateCar1Right = 0.033333335f;

    public const float timeActivateCar2Right = 0.13333334f;

    public const float timeActivateCar3Right = 0.3f;

    public const float timeDeactivateCar1Right = 4.016667f;

    public const float timeDeactivateCar2Right = 4.4666667f;

    public const float timeDeactivateCar3Right = 4.8166666f;

    [Header("Audio")]
    [SerializeField]
    public FMODAudioSource loadingAudio;

    [SerializeField]
    public FMODAudioSource sendingAudio;

    [SerializeField]
    public FMODAudioSource recievingAudio;

    [SerializeField]
    public FMODAudioSource unloadingAudio;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void CopyInventory(in Inventory source, ref List<TransitBatchInstance.BatchInventoryData> list)
    {
        // The list is replaced, not appended to. count records each stack's maxStack rather than
        // its current amount.
        list = new List<TransitBatchInstance.BatchInventoryData>();
        for (int i = 0; i < source.numSlots; i++)
        {
            list.Add(new TransitBatchInstance.BatchInventoryData
            {
                typeId = source.myStacks[i].id,
                count = source.myStacks[i].maxStack
            });
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CopyAudio(ref MachineFMODSource[] audioSources)
    {
        // Sources are handled in order: loading, sending, receiving, unloading. Each is copied to
        // a local because a foreach variable cannot be passed by ref to AssignMachineFMODSource.
        foreach (FMODAudioSource audioSource in new List<FMODAudioSource>
        {
            loadingAudio,
            sendingAudio,
            recievingAudio,
            unloadingAudio
        })
        {
            FMODAudioSource source = audioSource;
            AssignMachineFMODSource(ref audioSources, ref source).enabledInEditor = true;
        }
    }
}
