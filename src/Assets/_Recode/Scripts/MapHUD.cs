/*
 * Keeps a map HUD's canvas, sonar map resource, root rect and map camera reference, and calls Init
 * from Awake so setup runs as soon as the component loads.
 */
using UnityEngine;

public class MapHUD : MonoBehaviour
{
	#region Inspector Assigned
	[SerializeField] public Canvas myCanvas;
	[SerializeField] public ResourceInfo sonarMapInfo;
    [SerializeField] public RectTransform topLevelRect;

	#endregion

	#region Private Fields

	public bool wasOn;

	public bool _hasInit;
	public Camera _mapCamera;

	#endregion

	#region Monobehaviours

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Init()
	{

	}

	public void Awake()
	{
		Init();
	}

	public void LateUpdate()
	{
		
	}
	#endregion
}
