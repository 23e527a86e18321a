/*
 * Lazily created singleton that owns the lobby, friends, user and invite menu objects. Each is
 * built along with the component, so all of them are non-null on a fresh instance.
 */
using UnityEngine;

public class PlatformManager : MonoBehaviour
{
    private static PlatformManager _instance;

    public static PlatformManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject(nameof(PlatformManager)).AddComponent<PlatformManager>();
            }
            return _instance;
        }
    }

    public PlatformLobby platformLobby = new PlatformLobby();
    public PlatformFriends platformFriends = new PlatformFriends();
    /// <summary>
    /// The user starts with a nested CurrentUser object, so CurrentUser can be read without a null
    /// check on a new manager.
    /// </summary>
    public PlatformUser platformUser = new PlatformUser { CurrentUser = new PlatformUser() };
    public InviteMenu immediateInviteMenu = new InviteMenu();

    public struct FriendEntry
    {
        public PlatformUser user;
    }

    public class InviteMenu
    {
        public GameObject backToMenu;
        public bool isOpen;
        public int page;
        public bool succeeded;

        /// <summary>
        /// Records the object to return to, the page and the success flag, then marks the menu
        /// open; the page and succeeded parameters shadow the fields, which is why this is used.
        /// </summary>
        public void OpenInviteMenu(GameObject backTo, int page, bool succeeded)
        {
            backToMenu = backTo;
            this.page = page;
            this.succeeded = succeeded;
            isOpen = true;
        }
    }
}
