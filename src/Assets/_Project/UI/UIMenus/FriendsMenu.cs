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
    }

    public void Close()
    {
        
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
        
    }

    public void OnRecievedFriendsData(PlatformManager.FriendEntry[] entries, object context)
    {
        List<TechFriend> friends = new List<TechFriend>();
        foreach (PlatformManager.FriendEntry entry in entries)
        {
            friends.Add(new TechFriend { user = entry.user });
        }
        timeSinceRefresh = 0f;
        UpdateFriendsList(friends);
    }

    public void UpdateFriendsList(List<TechFriend> friends)
    {
        
    }

    public void UpdateLobbyData(PlatformLobby lobby)
    {
        
    }

    public void MakeNewTechFriendEntry(TechFriend friend)
    {
        
    }

    public void RefreshScrollRects(bool isEnabled)
    {
        
    }


    // Update is called once per frame
    public void Update()
    {
        
    }
}
