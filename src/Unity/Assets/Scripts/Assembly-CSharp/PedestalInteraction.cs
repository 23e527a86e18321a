using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[RequireComponent(typeof(Collider))]
public partial class PedestalInteraction : MonoBehaviour, IInteractable
{
	[SerializeField]
	public GameObject recipeDisk;

	[SerializeField]
	public GameObject recipePedestal;

	[SerializeField]
	public GameObject uninteractedIndication;

	[SerializeField]
	public float animDuration;

	[Space(10f)]
	[SerializeField]
	public MeshRenderer pedestalMR;

	[SerializeField]
	public int pedestalGlowMatIndex;

	[SerializeField]
	public Material pedestalOffMat;

	[Space(10f)]
	[FormerlySerializedAs("humLoop")]
	[SerializeField]
	public AudioSource humLoopOld;

	[SerializeField]
	public SyncAudioSource humLoop;

	[SerializeField]
	public FMODAudioSource interactSound;

	public Collider col;

	public bool interacted;

	[NonSerialized]
	public string registeredID;

	public static Dictionary<string, PedestalInteraction> registry;
}
