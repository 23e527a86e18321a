/*
 * A map screen built on CarouselMenu: it overrides the carousel's input, refresh, open and close
 * hooks and holds the sonar map resource, button prompts and a list of rotation animations. As
 * written, the mapCamController property and GetMapCamController return null, and
 * currentZoomAmount returns 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapMenuUI : CarouselMenu
{
	#region Inspector Assigned
	[SerializeField] public ResourceInfo sonarMapInfo;
	[SerializeField] public ButtonPromptUI[] buttonPrompts;

	[SerializeField] public List<RotationAnim> rotationAnims;

	#endregion

	#region Private Fields

	public MapCameraController mapCamController
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		get { return default(MapCameraController); }
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public MapCameraController GetMapCamController()
	{
		return default(MapCameraController);
	}

	public float currentZoomAmount
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		get { return default(float); }
	}

	#endregion

	#region Monobehaviours

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void OnEnable()
	{

	}

	public override void ProcessInput()
	{

	}

    public override void SoftRefresh()
    {

    }

    public override void OnOpen()
	{

	}

	public override void Open()
	{

	}

	public override void Close(bool closeCarousel = false)
	{

	}
	#endregion

	/// <summary>
	/// Serializable so a list of them can be edited in the Inspector. Each pairs a transform with
	/// start and end Euler angles and a curve, and UpdateAnim takes the time to apply.
	/// </summary>
	[System.Serializable]
	public class RotationAnim
	{
		public Transform xfm;
		public Vector3 startEulerAngles;
		public Vector3 endEulerAngles;
		public AnimationCurve animCurve;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void UpdateAnim(float time)
		{

		}
	}

}
