using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class CreditsMenu : MonoBehaviour {
    [Serializable]
    public class Section {
        public string name;

        public TextAsset file;

        public int fontSize;

        public Dictionary<string, List<string>> headersToNames;

        public bool showHeaders;
    }

    [SerializeField]
    public CanvasGroup _canvasGroup;

    [SerializeField]
    public ScrollRect scrollRect;

    [SerializeField]
    public RectTransform creditElementParent;

    [Header("MKB and Controller Groups")]
    [SerializeField]
    public List<CanvasGroup> controllerCGs;

    [SerializeField]
    public List<CanvasGroup> mkbCGs;

    [Header("Sections")]
    [SerializeField]
    public List<Section> creditsSections;

    [SerializeField]
    [Space(10f)]
    public CreditsHeader sectionPrefab;

    [SerializeField]
    public CreditSectionHeader sectionHeaderPrefab;

    [SerializeField]
    [Space(10f)]
    public RectTransform bottomBar;

    [Header("Controller")]
    [SerializeField]
    public float controllerScrollSpeed;

    public bool hasFocus;

    public bool firstFrameOpen;

    public static string SPLIT;
    public static float entryPadding;
    public Action controllerExitCallback;
}
