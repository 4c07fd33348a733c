// Stands in for Steamworks.NET's SteamFriends (ISteamFriends): the local user has no friends.
namespace Steamworks
{
    /// <summary>
    /// The local user's friends list, which is empty.
    /// </summary>
    public static class SteamFriends
    {
        /// <summary>
        /// Number of friends matching the flags: none.
        /// </summary>
        public static int GetFriendCount(EFriendFlags iFriendFlags)
        {
            return 0;
        }

        /// <summary>
        /// The friend at the index; as in Steam, an index out of range gives the nil id.
        /// </summary>
        public static CSteamID GetFriendByIndex(int iFriend, EFriendFlags iFriendFlags)
        {
            return new CSteamID();
        }
    }
}
