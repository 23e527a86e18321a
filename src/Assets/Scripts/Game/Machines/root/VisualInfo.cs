/*
 * Serializable per-machine visual configuration: feature flags, counts, a hologram prefab, and
 * position offset, scale and rotation vectors. It also holds helpers for setup, rotation and
 * updates. Of these helpers only OnRotate changes any state; the setup and update helpers have
 * empty bodies, and the audio helper returns false.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public struct VisualInfo {
	public bool hasAudioEvents;
	public bool hasAnyStates;
	public bool hasAnyVisualTransforms;
	public bool hasAnyGridConnections;
	public bool hasAnyStorageUIs;
	public bool usesEventListeners;
	public bool registerEventsOnStreamIn;
	public bool requestBlockedMatricesUpdate;
	public bool checkNeighborContainers;
	public bool checkYAxisContainers;
	public int visualIdAndTypeCount;
	public int gotAnyResourceCategoryCount;
	public GameObject hologramPrefab;
	public Vector3 positionOffset;
	public Vector3 scale;
	public Vector3 quat;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void InitBasicVisuals<T>(ref T inst) where T : struct, IMachineInstance<T> {
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnRotate(ref GridInfo gridInfo, int amount) {
		// Each step is one clockwise quarter-turn, so amount 3 means three steps; zero or a
		// negative amount leaves the coordinates unchanged.
		for (int i = 0; i < amount; ++i) {
			gridInfo.RotateCoordinatesDiscreteCW();
		}
		// Matrices are rebuilt once, after all turns, so they match the final coordinates; this
		// also runs when no turn happened.
		gridInfo.InitMatricesFromCurrentCoords();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void UpdateHelper<T, V>(ref T inst, ref StreamedMachineData<T, V> streamedData, float dt) where T : struct, IMachineInstance<T, V>, IMachineInstance<T> where V : MachineDefinition<T, V> {
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool UpdateAudioHelper<T, V>(ref T inst, ref StreamedMachineData<T, V> streamedData) where T : struct, IMachineInstance<T, V>, IMachineInstance<T> where V : MachineDefinition<T, V> {
		return false;
	}
}
