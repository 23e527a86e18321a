/*
 * Friends screen that lists platform friends as pooled TechFriendEntry rows. Open marks the menu
 * focused, shows its canvas group and asks the platform layer for the rich presence of the
 * filtered friends list, passing OnRecievedFriendsData as the callback. That callback wraps each
 * entry as a TechFriend, resets timeSinceRefresh and rebuilds the rows. A rebuild hides every
 * active row and queues it for reuse before adding rows for the new friends, so rows are recycled
 * rather than destroyed. CreateView builds a bare menu in code with a hidden canvas group, a
 * parent for the entries and an inactive entry template.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired;

public class FriendsMenu : MonoBehaviour
{
    [SerializeField] public CanvasGroup _canvasGroup;

    [SerializeField] public ScrollRect[] myScrollRects;

    [Header("Friends List")]
    [SerializeField] public ScrollRect scrollView;
    [SerializeField] public RectTransform viewport;
    [SerializeField] public RectTransform friendsListParent;
    [Space(10)]
    [SerializeField] public TechFriendEntry friendEntryPrefab;

    [Header("MKB and Controller Variables")]
    [SerializeField] public List<CanvasGroup> controllerCGs;
    [SerializeField] public List<CanvasGroup> mkbCGs;

    [Space(10)]
    [SerializeField] public ButtonPromptUI joinPrompt;
    [SerializeField] public ButtonPromptUI invitePrompt;

    public bool hasFocus      = false;
    public bool firstFrameOpen;
    public bool useController = true;
    public float timeSinceRefresh;
    public bool onMainMenu;

    public readonly float AUTO_REFRESH_LIMIT = 60f;
    public readonly float MANUAL_REFRESH_LIMIT = 3f;

    public float entrySpacing = 90f;

    /// <summary>
    /// Rows currently shown. inactiveEntries holds hidden rows waiting for reuse, and
    /// UpdateFriendsList and MakeNewTechFriendEntry move each row between the two collections.
    /// </summary>
    public List<TechFriendEntry> activeEntries = new List<TechFriendEntry>();
    public int controllerSelectionIndex;
    public Queue<TechFriendEntry> inactiveEntries = new Queue<TechFriendEntry>();

    public bool joystickPushed;
    public float joystickStartTime;
    public bool joystickUseShortWait;
    public bool wasJoystickShortWait;

    public CanvasGroup canvasGroup { get { return _canvasGroup; } }
    public TechFriendEntry selectedEntry { get; }
    public int numSlots { get; }

    public void Open(bool mainMenu)
    {
        AudioManager.OnMenuOpen();
        onMainMenu = mainMenu;
        hasFocus = true;
        firstFrameOpen = true;
        _canvasGroup.ToggleCanvasGroup(true);
        // The list is requested again on every open, so reopening picks up changes in the friends
        // list.
        RefreshFriendsList();
    }

    public void Close()
    {
        hasFocus = false;
        // Closing only hides the canvas group; the rows stay in place until the next refresh
        // replaces them.
        _canvasGroup.ToggleCanvasGroup(false);
    }

    public void ToggleMouseOrControllerGroups(bool useController)
    {
        
    }

    public void ProcessControllerInput()
    {
        
    }

    public void ProcessJoystick()
    {
       
    }

    public void RefreshControllerSelection()
    {
        
    }

    public void RefreshFriendsList()
    {
        PlatformFriends platformFriends = PlatformManager.instance.platformFriends;
        // The friends list is filtered by the platform's current filter options before presence is
        // requested, and this menu is passed along as the callback's context.
        platformFriends.GetRichPresenceForFriends(platformFriends.GetFriendsListFormated(platformFriends.CurrentFilterOptions), this, OnRecievedFriendsData);
    }

    public void OnRecievedFriendsData(PlatformManager.FriendEntry[] entries, object context)
    {
        List<TechFriend> friends = new List<TechFriend>();
        // An empty array produces an empty list, which still clears the shown rows; a null array
        // would throw here.
        foreach (PlatformManager.FriendEntry entry in entries)
        {
            friends.Add(new TechFriend { user = entry.user });
        }
        // The timer resets only when data arrives, not when the request is sent.
        timeSinceRefresh = 0f;
        UpdateFriendsList(friends);
    }

    public void UpdateFriendsList(List<TechFriend> friends)
    {
        // Every row is hidden and queued before the list is cleared, so all of them become
        // available for reuse by the loop below.
        foreach (TechFriendEntry entry in activeEntries)
        {
            entry.gameObject.SetActive(false);
            inactiveEntries.Enqueue(entry);
        }
        // Clearing after the loop is required, because changing a List inside a foreach over it
        // throws.
        activeEntries.Clear();
        foreach (TechFriend friend in friends)
        {
            MakeNewTechFriendEntry(friend);
        }
        // With two friends this logs "[FriendsMenu] 2 friends: " followed by the two titles joined
        // by ", ", and with none it logs just "[FriendsMenu] 0 friends".
        Debug.Log("[FriendsMenu] " + friends.Count + " friends" + (friends.Count > 0 ? ": " + string.Join(", ", activeEntries.ConvertAll(e => e.title.text)) : ""));
    }

    public void UpdateLobbyData(PlatformLobby lobby)
    {
        
    }

    public void MakeNewTechFriendEntry(TechFriend friend)
    {
        // A queued row is reused when one exists. Otherwise the template is cloned under
        // friendsListParent, and because Instantiate copies the inactive state of the CreateView
        // template, the next line has to activate the row.
        TechFriendEntry entry = inactiveEntries.Count > 0 ? inactiveEntries.Dequeue() : Instantiate(friendEntryPrefab, friendsListParent);
        entry.gameObject.SetActive(true);
        entry.friend = friend;
        // Each row copies onMainMenu from the most recent Open, and its title is overwritten so a
        // reused row never keeps an old name.
        entry.onMainMenu = onMainMenu;
        entry.title.text = friend.user.Name;
        activeEntries.Add(entry);
    }

    public void RefreshScrollRects(bool isEnabled)
    {
        
    }


    // Update is called once per frame
    public void Update()
    {
        
    }

    /// <summary>The friends screen's view that the scene held: its canvas group, the parent of its entries and the entry prefab.</summary>
    public static FriendsMenu CreateView(Transform parent)
    {
        // Builds the menu from code instead of a scene, under the given parent.
        FriendsMenu menu = new GameObject("FriendsMenu").AddComponent<FriendsMenu>();
        menu.transform.SetParent(parent);
        menu._canvasGroup = menu.gameObject.AddComponent<CanvasGroup>();
        // Starts hidden until Open shows it.
        menu._canvasGroup.ToggleCanvasGroup(false);
        menu.friendsListParent = new GameObject("Friends").AddComponent<RectTransform>();
        menu.friendsListParent.gameObject.transform.SetParent(menu.transform);
        // The entry template is a deactivated child of the menu, so it never shows itself but can
        // still be cloned by MakeNewTechFriendEntry.
        menu.friendEntryPrefab = new GameObject("FriendEntry").AddComponent<TechFriendEntry>();
        // The title text sits on the template's own object, so every clone carries its own title
        // component.
        menu.friendEntryPrefab.title = menu.friendEntryPrefab.gameObject.AddComponent<TextMeshProUGUI>();
        menu.friendEntryPrefab.gameObject.SetActive(false);
        menu.friendEntryPrefab.transform.SetParent(menu.transform);
        return menu;
    }
}
