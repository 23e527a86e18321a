/*
 * Each LateUpdate, aims the object at the main camera cached on enable, then turns it 180 degrees
 * about world up so its forward axis points away.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

using NaughtyAttributes;

[ExecuteInEditMode]
public class Billboard : MonoBehaviour
{
    public Transform camXfm;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        camXfm = Camera.main.transform;
    }

	[MethodImpl(MethodImplOptions.NoInlining)]
    public void LateUpdate()
	{
		transform.LookAt(camXfm);
		transform.Rotate(Vector3.up, 180, Space.World);
	}
}
