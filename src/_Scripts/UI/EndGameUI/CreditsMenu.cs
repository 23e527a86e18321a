/*
 * Builds and shows the credits list. CreateView makes the menu, its entry parent and two inactive
 * template objects, and gives it one section. Open then clears the entry parent and, for each
 * section, clones the section-header template plus one entry template per dictionary key, filling
 * in the header and body text. Close drops focus, hides the canvas group and calls
 * controllerExitCallback if one is set.
 */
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

        /// <summary>
        /// Unity's serializer skips Dictionary fields, so this must be filled in code, as
        /// CreateView does. Open enumerates it, so it must be non-null for every section.
        /// </summary>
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

    public void Open() {
        hasFocus = true;
        firstFrameOpen = true;
        _canvasGroup.ToggleCanvasGroup(true);
        // Destroy takes effect only after the current frame's update, so the loop over the
        // children is undisturbed. Each Open therefore rebuilds the list instead of stacking
        // copies.
        foreach (Transform child in creditElementParent) Destroy(child.gameObject);
        foreach (var section in creditsSections) {
            var sectionHeader = Instantiate(sectionHeaderPrefab, creditElementParent);
            // The templates are kept inactive, so each clone is switched on here.
            sectionHeader.gameObject.SetActive(true);
            sectionHeader.title.text = section.name;
            foreach (var header in section.headersToNames) {
                var entry = Instantiate(sectionPrefab, creditElementParent);
                entry.gameObject.SetActive(true);
                // With showHeaders false the header text is blank, but the body still lists the
                // names, one per line.
                entry.headerText.text = section.showHeaders ? header.Key : "";
                // For the Libraries section made in CreateView, this gives the header
                // "Serialization" over "MessagePack for C#" and "Newtonsoft.Json" on separate
                // lines.
                entry.bodyText.text = string.Join("\n", header.Value);
                Debug.Log("[CreditsMenu] " + section.name + ": " + header.Key + ": " + string.Join(", ", header.Value));
            }
        }
    }

    public void Close() {
        hasFocus = false;
        _canvasGroup.ToggleCanvasGroup(false);
        // The callback runs after the group is hidden and is skipped when null.
        controllerExitCallback?.Invoke();
    }

    /// <summary>The credits screen's view that the scene held: its canvas group, the parent of its entries, the header and section prefabs, and its one section (the libraries this build uses).</summary>
    public static CreditsMenu CreateView(Transform parent) {
        var menu = new GameObject("CreditsMenu").AddComponent<CreditsMenu>();
        menu.transform.SetParent(parent);
        menu._canvasGroup = menu.gameObject.AddComponent<CanvasGroup>();
        menu._canvasGroup.ToggleCanvasGroup(false);
        menu.creditElementParent = new GameObject("Credits").AddComponent<RectTransform>();
        menu.creditElementParent.gameObject.transform.SetParent(menu.transform);
        menu.sectionHeaderPrefab = new GameObject("SectionHeader").AddComponent<CreditSectionHeader>();
        menu.sectionHeaderPrefab.title = menu.sectionHeaderPrefab.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
        menu.sectionPrefab = new GameObject("Section").AddComponent<CreditsHeader>();
        menu.sectionPrefab.headerText = new GameObject("Header").AddComponent<TMPro.TextMeshProUGUI>();
        menu.sectionPrefab.headerText.transform.SetParent(menu.sectionPrefab.transform);
        menu.sectionPrefab.bodyText = new GameObject("Body").AddComponent<TMPro.TextMeshProUGUI>();
        menu.sectionPrefab.bodyText.transform.SetParent(menu.sectionPrefab.transform);
        // The templates are parented to the menu itself, not to creditElementParent, so Open's
        // destroy loop leaves them in place. They are deactivated so that only the clones show.
        foreach (var prefab in new Component[] { menu.sectionHeaderPrefab, menu.sectionPrefab }) {
            prefab.gameObject.SetActive(false);
            prefab.transform.SetParent(menu.transform);
        }
        menu.creditsSections = new List<Section> {
            new Section { name = "Libraries", showHeaders = true, headersToNames = new Dictionary<string, List<string>> {
                { "Serialization", new List<string> { "MessagePack for C#", "Newtonsoft.Json" } } } }
        };
        return menu;
    }
}
