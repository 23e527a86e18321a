/*
 * A component holding a serializable drill whose fake scan call appends each prop lookup it is
 * given to a list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using PropStreaming;
using UnityEngine;

public class LaserDrillInstance : MonoBehaviour
{
    public LaserDrill drill = new LaserDrill();

    [Serializable]
    public class LaserDrill
    {
        public bool fakeScan;
        public List<InstanceLookup> fakeScannedProps = new List<InstanceLookup>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendDrillFakeScanCode(InstanceLookup lookup)
        {
            // There is no duplicate check, so the same lookup sent twice is stored twice, in the
            // order the calls arrived.
            fakeScannedProps.Add(lookup);
        }
    }
}
