/*
 * Groups scene references to a camera, the arms object, a Beautify effect and two post-process
 * layers, with no behaviour of its own.
 */
using BeautifyEffect;
using Mirror;
using Rewired;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Runtime.CompilerServices;
public class CameraSettingsUpdater : MonoBehaviour
{
	public GameObject playerCameraArms;
	public Camera cam;
	public Beautify beautify;
	public PostProcessLayer ppl;
	public PostProcessLayer armPpl;
}
