/*
 * Fades the erase-mode text mask in each LateUpdate as blobTimer counts toward
 * StaticData.blobberTimeout.
 */
using TMPro;
using UnityEngine;
using Rewired;
using NaughtyAttributes;
using System.Runtime.CompilerServices;

public partial class EraseModeCursorUI : MonoBehaviour
{
    [SerializeField] public CanvasGroup           textMask;
    [SerializeField] public TextMeshProUGUI       eraseText;

    public float blobTimer;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        // Alpha is one minus the elapsed fraction: a timer of 0.5 against a timeout of 2 gives
        // 0.75, and a zero timeout gives 0.
        textMask.alpha = 1 - (StaticData.blobberTimeout == 0
                            ? 1
                            : (blobTimer / StaticData.blobberTimeout));
    }
}
