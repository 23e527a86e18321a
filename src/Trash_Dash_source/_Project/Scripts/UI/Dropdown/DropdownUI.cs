/*
 * Builds a dropdown list from strings, with one instantiated option per entry stacked downward,
 * and tracks the chosen index. Clicking an option calls Set, which shows the text, localized if
 * enabled, stores the entry's index in the unlocalized list and raises OnSelection; ToggleList
 * then closes the list. Opening moves the dropdown under another parent, recenters the scrollbar
 * on the selection and fades the list in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class DropdownUI : MonoBehaviour {
  [Header("Transform to Parent To while Showing")]
  [SerializeField]
  public RectTransform orderingTransformParent;

  [Header("Component Connections")]
  [SerializeField]
  public RectTransform listParent;
  [SerializeField]
  public CanvasGroup listCanvasGroup;
  [SerializeField]
  public Scrollbar scrollbar;
  [SerializeField]
  public RectTransform viewportBounds;
  [SerializeField]
  public ScrollRect scrollRect;

  [Header("Option Button Prefab")]
  [SerializeField]
  public DropdownOptionUI listOptionPrefab;

  [Header("UI Settings")]
  [SerializeField]
  public float offsetEntry = 30.0f;
  [SerializeField]
  public float scrollSpeed = 5.0f;
  [SerializeField]
  public bool enableLocalization = false;

  // // // // // // // // // // // // // // // // // 
  // Events
  public Action<string> OnSelection;

  // // // // // // // // // // // // // // // // // 
  // Runtime Fields
  public bool ShowingOptions {get {return showingOptions_;}}

  public bool showingOptions_ = false;

  public int curSelection = 0;
  public IList<string> listEntries;
  public List<DropdownOptionUI> options = new List<DropdownOptionUI>();

  public RectTransform rectTransform;
  public RectTransform originalTransformParent;
  public Vector3 orderingOffset;

  // // // // // // // // // // // // // // // // // 
  // Callbacks

	public void InitList(IList<string> list, string namePrefix) {
    listEntries = list;

    for (int index = 0; index < list.Count; ++index) {
      // Copies the loop variable so that each click lambda captures its own index. A lambda
      // capturing index directly would see its final value, list.Count.
      int entryIndex = index;
      DropdownOptionUI newEntry = Instantiate(listOptionPrefab, listParent);
      RectTransform xfm = newEntry.GetComponent<RectTransform>();
      xfm.name = namePrefix + ": " + list[index];
      // Entries sit offsetEntry apart going down, shifted by half a slot so each is centered in
      // its slot. With offsetEntry 30, index 2 lands at y = -60 - 15 = -75.
      xfm.localPosition = new Vector3
      (
          0.0f, 
          (index * -offsetEntry) 
        - (offsetEntry / 2.0f), 
          0.0f
      );

      // Only the shown label is localized; the click callback still passes the raw list string to
      // Set.
      string entryToUse = enableLocalization 
                        ? LocalizationCatalog.GetTerm(list[index])
                        : list[index];

      newEntry.Init
      (
        entryToUse, 
        gameObject,
        () => 
        {
          Set(list[entryIndex]);
          ToggleList();
        }
      );

      options.Add(newEntry);
    }
	}

  public void ToggleList(bool setOnClose = true) {
    // The state flips first, and everything below reads the new value.
    showingOptions_ = !showingOptions_;

    if (showingOptions_) {
      // While open, the dropdown sits under orderingTransformParent at orderingOffset; closing
      // returns it to originalTransformParent at its local origin.
      rectTransform.SetParent(orderingTransformParent);
      rectTransform.localPosition = orderingOffset;

      RecenterScrollView
      (
        GetComponent<RectTransform>(),
        viewportBounds.GetComponent<RectTransform>(),
        listParent.GetComponent<RectTransform>(),
        scrollbar,
        offsetEntry,
        scrollSpeed
      );
    }
    else {
      rectTransform.SetParent(originalTransformParent);
      rectTransform.localPosition = Vector3.zero;
    }

    // The fade runs in both directions, but blocksRaycasts follows the new state at once, so a
    // closing list stops taking clicks while it is still visible.
    StartCoroutine(AnimateOptionsRoutine());
    listCanvasGroup.blocksRaycasts = showingOptions_;
	}

  public IEnumerator AnimateOptionsRoutine() {
    while (listCanvasGroup.alpha != (showingOptions_ ? 1.0f : 0.0f)) {
      // Unscaled time keeps the fade running when Time.timeScale is zero. Alpha moves scrollSpeed
      // per second, so at 5.0 a full fade takes 0.2 seconds.
      listCanvasGroup.alpha = Mathf.MoveTowards(listCanvasGroup.alpha, showingOptions_ ? 1.0f : 0.0f, scrollSpeed * Time.unscaledDeltaTime);
      yield return null;
    }
  }

  public void Set(string value) {
    TextMeshProUGUI text
      = GetComponentInChildren<TextMeshProUGUI>(true);
    string entryToUse = enableLocalization
      ? LocalizationCatalog.GetTerm(value) 
      : value;
    text.SetText(entryToUse);
    // IndexOf returns -1 for a value that is not in listEntries, such as an already localized
    // string.
    this.curSelection = listEntries.IndexOf(value);
    // OnSelection fires on every Set, including the calls from RefreshText and StepSelection.
    if (OnSelection != null) OnSelection(value);
  }

  public void Hide() {
      // Hide toggles only when the list is open, so calling it on a closed list does nothing.
      if (showingOptions_) {
        ToggleList();
      }
  }

  public void RefreshText() {
    TextMeshProUGUI text = GetComponentInChildren<TextMeshProUGUI>(true);
    // Setting the current entry again re-localizes the label, and it also raises OnSelection.
    Set(listEntries[curSelection]);
  }

  public void StepSelection(int diff) {
    // The index wraps around at both ends. With 3 entries, stepping +1 from 2 gives 0, and
    // stepping -1 from 0 gives -1, which becomes 2.
    int newIndex = (curSelection + diff) % listEntries.Count;
    newIndex = newIndex < 0 
             ? (listEntries.Count) - 1
             : newIndex;
    Set(listEntries[newIndex]);
  }

  // For some reason, Canvas was running into an issue of
  // moving the scroll view of the dropdown towards the
  // hidden objects. My workaround now is to re-center
  // the scroll view around the selected button, so that
  // while open, the scroll view is always centered
  // around the correct button.

  public void RecenterScrollView
  (
    RectTransform xfm,
    RectTransform viewport,
    RectTransform content,
    Scrollbar bar,
    float entrySize = 30.0f,
    float scrollSpeed = 5.0f
  ) {
    // The selected entry's offset from the viewport middle is taken as distance, then scaled over
    // the span from content height (min) to viewport height (max) and inverted to give the
    // scrollbar value.
    float index = options.IndexOf(options[curSelection]);
    float viewportOffset = (viewport.rect.height / 2) - entrySize;
    float contentOffset = (entrySize * index) - entrySize;
    float distance = viewportOffset - contentOffset;
    float min = content.rect.height;
    float max = viewport.rect.height;

    bar.value = 1.0f - ((distance - min) / (max - min));
  }
}
