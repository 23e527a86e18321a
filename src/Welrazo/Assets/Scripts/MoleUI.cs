/*
 * Builds and runs a menu of labelled button rows that change the player's terrain manipulator and
 * the mole's state. RefreshMenu tears every row down through ClearRows and rebuilds them from the
 * mole's state and upgrade level. Each button callback changes one setting and then calls
 * RefreshMenu again, so the labels show the new value. currentRow holds one focused button per
 * row, indexed by cursorY, and ProcessInput moves that focus with the menu axes or clicks it.
 * OnOpen snapshots the manipulator settings so RestoreOldSettings can put them back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TLC;
using TLC.Audio;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

using TLC.Input;

public class MoleUI : UIMenu
{
    /// <summary>
    /// Signature of the actions AddButton attaches to buttons; they take and return nothing.
    /// </summary>
    public delegate void ButtonCallback();

    public Color unselectedColor;
    public Color selectedColor;
    public Color unselectedColorSelectedRow;
    public Color selectedColorSelectedRow;
    public Color selectedTextColor;
    public Color unselectedTextColor;

    /// <summary>
    /// Maps each row label to that row's "Buttons" RectTransform; labels are dictionary keys, so
    /// two rows can't share a label.
    /// </summary>
    public Dictionary<string, RectTransform> buttonContainers;

    public GameObject rowContainer;
    public GameObject rowPrefab;
    public GameObject buttonPrefab;
    public GameObject referenceButton;

    /// <summary>
    /// This and the next three fields are captured on every OnOpen and written back by
    /// RestoreOldSettings.
    /// </summary>
    public TerrainManipulator.Mode oldManipulatorMode;
    public string oldBitSize;

    public bool oldTargetingMode;
    public bool oldCoolantMode;

    /// <summary>
    /// Holds one entry per row that has at least one button, in the order rows were added: the
    /// button that currently has focus in that row.
    /// </summary>
    public List<Button> currentRow;
    public int cursorY;

    /// <summary>
    /// Set by ClearRows, SwitchRow and SwitchItem; ProcessInput clears it and skips axis handling
    /// for that call, so the call right after a move or rebuild does no navigation.
    /// </summary>
    public bool justMoved;

    #region Unity
    public override void Start()
    {
        base.Start();
        
        buttonContainers = new Dictionary<string, RectTransform>();
        currentRow = new List<Button>();


        // Whenever the system log changes, the menu's base object is shown only while a mole
        // exists and isn't despawning.
        systemLog.OnSystemLogChanged += () => baseXfm.gameObject.SetActive(WorthOpening());
    }
    #endregion

    #region Public Methods
    public void Open()
    {
        baseXfm.gameObject.SetActive(true);
    }

    public override void OnOpen()
    {
        freezesGameTime = true;

        // Input is switched to the "UI" action map before any menu input is read.
        cginputManager.SwitchActionMap("UI");
        ResetInput();

        Refresh();

        oldManipulatorMode = game.player.manipulator._currentMode;
        oldBitSize = game.player.manipulator.clearBitSize;

        oldTargetingMode = game.player.manipulator.targetingMode;
        oldCoolantMode = game.player.manipulator.limitCoolant;
    }

    public override void OnClose(bool closeCarouselUI = true)
    {
        // Only the game-time freeze is released here; manipulator settings stay as the buttons
        // left them unless RestoreOldSettings is called.
        freezesGameTime = false;
    }

    public void RestoreOldSettings()
    {
        game.player.manipulator._currentMode = oldManipulatorMode;
        game.player.manipulator.clearBitSize = oldBitSize;
        game.player.manipulator.targetingMode = oldTargetingMode;
        game.player.manipulator.limitCoolant = oldCoolantMode;
    }

    public void SetMode(TerrainManipulator.Mode mode)
    {
        game.player.manipulator._currentMode = mode;
    }


    public void SetBitsize(string size)
    {
        game.player.manipulator.clearBitSize = size;
    }

    public void SetTargetingMode(bool auto)
    {
        game.player.manipulator.targetingMode = auto;
    }

    public void SetCoolantControlMode(bool auto)
    {
        game.player.manipulator.limitCoolant = auto;
    }
    #endregion

    #region Menu Functions
    /// <summary>
    /// Recolours from child order alone, not from currentRow or cursorY: in each row the first
    /// interactable child tagged "MenuButton" gets the selected colours and the rest get the
    /// unselected ones.
    /// </summary>
    public override void SoftRefresh()
    {
        // for each row in our set, we check to de-select its previously selected button
        foreach (KeyValuePair<string, RectTransform> kvp in buttonContainers)
        {
            bool selected = false;

            // loop over children and look for selected
            for (int i = 0; i < kvp.Value.childCount; i++)
            {
                GameObject child = kvp.Value.GetChild(i).gameObject;

                if (child.tag != "MenuButton")
                    continue;

                Button bc = child.GetComponent<Button>();

                // Once a button in this row has taken the selection, every later one, and any
                // non-interactable one, is drawn unselected.
                if (selected || !bc.interactable)
                {
                    bc.image.color = ButtonColor(false, false);
                    bc.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = TextColor(false);
                }
                else
                {
                    selected = true;

                    bc.image.color = ButtonColor(true, false);
                    bc.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = TextColor(true);

                }
            }
        }
    }

    /// <summary>
    /// The prefab must contain a TextItem and a child named "Buttons". A repeated name makes
    /// Dictionary.Add throw after the row object has already been created.
    /// </summary>
    public void AddRow(string name)
    {
        /////////////// Instantiate our row object ///////////////

        GameObject newRow = Instantiate(rowPrefab);
        newRow.transform.SetParent(rowContainer.transform, false);

        TextItem titem = newRow.GetComponentInChildren<TextItem>();
        titem.SetText(name);

        RectTransform xfm = (RectTransform)newRow.transform.Find("Buttons");
        xfm.sizeDelta = new Vector2(xfm.sizeDelta.x, 32);

        buttonContainers.Add(name, xfm);
    }

    public Color TextColor(bool chosenItem)
    {
        return (chosenItem ? selectedTextColor : unselectedTextColor);
    }

    public Color ButtonColor(bool chosenItem, bool chosenRow)
    {
        return (chosenItem ? selectedColor : chosenRow ? unselectedColorSelectedRow : unselectedColor);
    }

    /// <summary>
    /// The row must already exist through AddRow, or the dictionary lookup throws.
    /// </summary>
    public void AddButton(string rowLabel, string label, ButtonCallback callback, bool on = false)
    {
        // This is the number of children already under this row's container, so it is 0 only for
        // the row's first button.
        int rowNumber = buttonContainers[rowLabel].childCount;

        // create buttons in rows for each of our mole's brain settings
        GameObject button = Instantiate(buttonPrefab);
        button.transform.SetParent(buttonContainers[rowLabel], false);

        // change button text
        TMPro.TextMeshProUGUI tmp = button.GetComponentInChildren<TMPro.TextMeshProUGUI>();

        tmp.text = label;
        tmp.fontSize /= 1.0f;

        // Only a row's first button enters currentRow, so each rebuild starts every row focused on
        // its leftmost button.
        if (rowNumber == 0)
            currentRow.Add(button.GetComponent<Button>());

        Button bc = button.GetComponent<Button>();

        // have the button call our callback
        bc.onClick.AddListener(delegate { callback(); });

        // highlight it
        bc.image.color = ButtonColor(rowNumber == 0, false);
        bc.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = TextColor(rowNumber == 0);
    }

    /// <summary>
    /// Destroys each row's root object, which is the parent of its "Buttons" container, then
    /// empties both collections. It returns early when Start hasn't created the dictionary yet.
    /// </summary>
    public void ClearRows()
    {
        if (buttonContainers == null)
            return;

        // removes all gameobjects in this carousel if we click something on our carousel
        for (int i = buttonContainers.Count - 1; i >= 0; --i)
        {
            KeyValuePair<string, RectTransform> kvp = buttonContainers.ElementAt(i);
            Destroy(kvp.Value.transform.parent.gameObject);
        }

        currentRow.Clear();
        buttonContainers.Clear();

        justMoved = true;
    }

    public bool WorthOpening()
    {
        return game.mole != null && !game.mole.despawning;
    }

    /// <summary>
    /// game.mole must be non-null here because mole.state is read. An OFFLINE mole gets only an
    /// "Offline!" row whose button closes the menu.
    /// </summary>
    public void RefreshMenu()
    {
        Mole mole = game.mole;

        ClearRows();

        currentRow.Clear();

        switch (mole.state)
        {
            case Mole.State.ACTIVE:
                AddRow("Mole Controls");
                // Clicking sets the mole IDLE, plays the idle sound and rebuilds, so this row then
                // shows "[Mole Up]".
                AddButton("Mole Controls", "[Mole Down]", delegate { mole.state = Mole.State.IDLE; IdleSound.Create(mole); RefreshMenu(); }, true);
                break;

            case Mole.State.IDLE:
                AddRow("Mole Controls");
                AddButton("Mole Controls", "[Mole Up]", delegate { mole.state = Mole.State.ACTIVE; ActiveSound.Create(mole); RefreshMenu(); }, true);
                break;

            case Mole.State.OFFLINE:
                break;

        }

        if (mole.state != Mole.State.OFFLINE)
        {
            AddRow("Manipulation Mode");
            // The label shows "Add" only for Mode.Add and "Clear" for any other mode; clicking
            // flips between Add and Subtract.
            AddButton("Manipulation Mode", "[" + (game.player.manipulator._currentMode == TerrainManipulator.Mode.Add ? "Add" : "Clear") + "]", delegate { SetMode(game.player.manipulator._currentMode == TerrainManipulator.Mode.Add ? TerrainManipulator.Mode.Subtract : TerrainManipulator.Mode.Add); RefreshMenu(); });

            AddRow("Clear Bitsize");
            {
                // Bit sizes unlock by upgrade level: level 1 shows Large only, and level 3 or
                // above shows all three. At level 0 the row is empty and adds nothing to
                // currentRow, so vertical navigation passes over it.
                if (mole.upgradeLevel >= 1)
                    AddButton("Clear Bitsize", "[Large Bit]", delegate { SetBitsize("large"); RefreshMenu(); });

                if (mole.upgradeLevel >= 2)
                    AddButton("Clear Bitsize", "[Medium Bit]", delegate { SetBitsize("medium"); RefreshMenu(); });

                if (mole.upgradeLevel >= 3)
                    AddButton("Clear Bitsize", "[Small Bit]", delegate { SetBitsize("small"); RefreshMenu(); });
            }

            AddRow("Control");
            // Shows "Mole Trunk" when targetingMode is false and "Custom" when it is true;
            // clicking negates it.
            AddButton("Control", "[" + (!game.player.manipulator.targetingMode ? "Mole Trunk" : "Custom") + "]", delegate { SetTargetingMode(!game.player.manipulator.targetingMode); RefreshMenu(); });

            AddRow("Coolant Mode");
            // Shows "Custom" when limitCoolant is false and "Auto" when it is true; clicking
            // negates it.
            AddButton("Coolant Mode", "[" + (!game.player.manipulator.limitCoolant ? "Custom" : "Auto") + "]", delegate { SetCoolantControlMode(!game.player.manipulator.limitCoolant); RefreshMenu(); });

            // The single-space label is still a dictionary key, so it must differ from every other
            // row label.
            AddRow(" ");
            AddButton(" ", ">>> BEGIN <<<", delegate { Close(); });
        }
        else
        {
            AddRow("Offline!");
            AddButton("Offline!", "", delegate { Close(); });
        }
    }

    /// <summary>
    /// The whole menu is rebuilt through RefreshMenu, so a mole must exist when this is called.
    /// </summary>
    public override void HardRefresh()
    {
        if (buttonContainers == null)
            Start(); // * because when we hard refresh on game boot, we want to start things up beforehand

        base.HardRefresh();

        // allow for arbitrary refreshes
        RefreshMenu();
    }

    /// <summary>
    /// The row being left keeps its focused button, drawn in the selected-row colour. cursorY is
    /// clamped, so with 5 entries, moving down from 4 stays at 4 and the same button is
    /// re-highlighted. currentRow must not be empty.
    /// </summary>
    public void SwitchRow(int amt)
    {
        currentRow[cursorY].image.color = ButtonColor(false, true);
        currentRow[cursorY].GetComponentInChildren<TMPro.TextMeshProUGUI>().color = TextColor(false);

        cursorY = Mathf.Clamp(cursorY + amt, 0, currentRow.Count - 1);

        currentRow[cursorY].image.color = ButtonColor(true, false);
        currentRow[cursorY].GetComponentInChildren<TMPro.TextMeshProUGUI>().color = TextColor(true);

        justMoved = true;
    }

    public void SwitchItem(int amt)
    {
        // Assumes every child of the row has a Button component.
        int index = currentRow[cursorY].transform.GetSiblingIndex();

        currentRow[cursorY].image.color = ButtonColor(false, false);
        currentRow[cursorY].GetComponentInChildren<TMPro.TextMeshProUGUI>().color = TextColor(false);

        Transform row = currentRow[cursorY].transform.parent;
        int target = index + amt;

        // can only move left-right onto interactable button objects
        while (target >= 0 && target < row.childCount && !row.GetChild(target).GetComponent<Button>().interactable)
        {
            target += amt;
        }

        // Walking off either end leaves the focus where it was; the old button is then
        // re-highlighted below.
        if (target >= 0 && target < row.childCount)
            currentRow[cursorY] = row.GetChild(target).GetComponent<Button>();

        currentRow[cursorY].image.color = ButtonColor(true, false);
        currentRow[cursorY].GetComponentInChildren<TMPro.TextMeshProUGUI>().color = TextColor(true);

        justMoved = true;
    }

    public override void ProcessInput()
    {
        // The focused button fires, and the click sound plays, only when MenuSelect is pressed
        // without a left mouse press in the same frame; a mouse press alone does nothing here. If
        // the click rebuilds the menu, ClearRows sets justMoved, so this same call then skips
        // navigation.
        if (CGInput.GetButtonDown("MenuSelect") || CGInput.GetMouseButtonDown(0))
        {
            if (!CGInput.GetMouseButtonDown(0))
            {
                currentRow[cursorY].onClick.Invoke();
                Click1.Create(null);
            }
        }

        if (justMoved)
        {
            justMoved = false;
            return;
        }


        if (CGInput.GetAxisDown("MenuHorizontal") != 0f)
        {
            // The cast truncates the axis value to whole steps; for example, -1 moves one button
            // left.
            int amt = (int)CGInput.GetAxisDown("MenuHorizontal");

            BlipUI(amt);

            SwitchItem(amt);

        }

        if (CGInput.GetAxisDown("MenuVertical") != 0f)
        {
            // Negated so that a positive vertical value lowers cursorY, moving toward the row
            // added first.
            int amt = -(int)CGInput.GetAxisDown("MenuVertical");

            BlipUI(amt);

            SwitchRow(amt);
        }
    }

    #endregion
}
