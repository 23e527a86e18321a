/*
 * Base component for a machine port's visuals, holding the port info, its index and a base
 * transform. Each virtual hook here has an empty body, so a subclass that doesn't override one
 * gets no effect from it.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;

public class PortVisuals : MonoBehaviour
{
    public PortInfo myPort;
    public int portIndex;
    public Transform baseXfm;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void AddStaticXfms(ref HashSet<Transform> staticXfms)
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UpdatePosition(PortInfo info, Vector3Int dims)
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void RefreshStatus(ref GridInfo gridInfo)
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void RefreshStatus(AxlePortConnection newStatus)
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void RefreshVisuals()
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void DrawForGPUI(in Matrix4x4 baseMatrix)
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void DrawForGPUI(in Matrix4x4[] worldMatrices, in Matrix4x4 baseMatrix)
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void SetClosed()
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Init()
    {

    }
}
