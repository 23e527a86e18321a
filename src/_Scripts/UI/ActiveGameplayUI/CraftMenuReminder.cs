/*
 * Stores a resource image, a list of canvas groups with fade offset, duration and stagger
 * settings, and runtime fields: a selected resource, a visibility flag, a start time, and lists of
 * positions and progress values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CraftMenuReminder : MonoBehaviour {
    [Header("UI Variables")]
    [SerializeField]
    public Image resourceImage;

    [Header("Animation Variables")]
    [SerializeField]
    public List<CanvasGroup> groups;

    [SerializeField]
    public Vector3 fadeAnimOffset;

    [SerializeField]
    public float fadeAnimDuration;

    [SerializeField]
    public float fadeAnimStaggerTime;

    public ResourceInfo _selectedRes;

    public bool isVisible;

    public float startTime;
    public List<Vector3> originalPositions;
    public List<Vector3> offsetPositions;
    public List<float> currentProgresses;
    public List<float> startProgresses;
}
