/*
 * Component that rebuilds activeElements from its direct children that are active in hierarchy, in
 * transform order; grandchildren are not scanned.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class JoystickNavContainer : MonoBehaviour
{
	public int index;
	public JoystickNav jNav = new JoystickNav();
	public JoystickNavContainer parent;
	public List<GameObject> activeElements = new List<GameObject>();

	[MethodImpl( MethodImplOptions.NoInlining )]
	public void RefreshActiveElementsList() {
		activeElements.Clear();
		foreach ( Transform child in transform ) {
			// activeInHierarchy is also false when this container is inactive, so the list then
			// ends up empty.
			if ( child.gameObject.activeInHierarchy )
				activeElements.Add( child.gameObject );
		}
	}
}
