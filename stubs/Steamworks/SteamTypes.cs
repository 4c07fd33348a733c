// Stands in for Steamworks.NET's value types used by the game: CSteamID, AccountID_t, HAuthTicket,
// EFriendFlags and the GameOverlayActivated_t callback struct.
namespace Steamworks
{
    /// <summary>
    /// A Steam user's 64-bit id: universe, account type and instance in the high bits, the account id in the low 32.
    /// </summary>
    public struct CSteamID
    {
        public ulong m_SteamID;

        /// <summary>
        /// Makes the id of an individual account in the public universe.
        /// </summary>
        public CSteamID(AccountID_t accountId)
        {
            m_SteamID = (1UL << 56) | (1UL << 52) | (1UL << 32) | accountId.m_AccountID;
        }

        /// <summary>
        /// The account id held in the low 32 bits.
        /// </summary>
        public AccountID_t GetAccountID()
        {
            return new AccountID_t((uint)(m_SteamID & 0xFFFFFFFFUL));
        }
    }

    /// <summary>
    /// A Steam account id.
    /// </summary>
    public struct AccountID_t
    {
        public uint m_AccountID;

        public AccountID_t(uint value)
        {
            m_AccountID = value;
        }

        public static explicit operator uint(AccountID_t that)
        {
            return that.m_AccountID;
        }
    }

    /// <summary>
    /// Handle of an auth session ticket.
    /// </summary>
    public struct HAuthTicket
    {
        public uint m_HAuthTicket;

        public HAuthTicket(uint value)
        {
            m_HAuthTicket = value;
        }
    }

    /// <summary>
    /// Which kinds of relationship a friend query covers.
    /// </summary>
    public enum EFriendFlags
    {
        k_EFriendFlagNone = 0x00,
        k_EFriendFlagImmediate = 0x04,
        k_EFriendFlagAll = 0xFFFF
    }

    /// <summary>
    /// Sent when the Steam overlay opens (m_bActive 1) or closes (0).
    /// </summary>
    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }
}
