/*
 * Keeps a friend list with filter options. It hands out copies of the list, or wraps friends in
 * entries that are delivered through a callback together with a caller context.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class PlatformFriends
{
    public FilterOptions CurrentFilterOptions = new FilterOptions();
    public List<PlatformUser> friends = new List<PlatformUser>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<PlatformUser> GetFriendsListFormated(FilterOptions options)
    {
        return new List<PlatformUser>(friends);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetRichPresenceForFriends(List<PlatformUser> users, object context, Action<PlatformManager.FriendEntry[], object> callback)
    {
        PlatformManager.FriendEntry[] entries = new PlatformManager.FriendEntry[users.Count];
        for (int i = 0; i < users.Count; i++)
        {
            entries[i] = new PlatformManager.FriendEntry { user = users[i] };
        }
        callback?.Invoke(entries, context);
    }

    public class FilterOptions
    {
        public bool ignoreFriendsInLobbies;
        public bool ignoreOfflineFriends;
    }
}
