// Stands in for Steamworks.NET's SteamUser (ISteamUser): the logged-on user is the local OS user,
// with an account id derived from the user name, and auth tickets that name that account.
using System;
using System.Text;
using System.Threading;

namespace Steamworks
{
    /// <summary>
    /// The user logged on to this machine.
    /// </summary>
    public static class SteamUser
    {
        private static readonly CSteamID localUser = new CSteamID(new AccountID_t(AccountIdOf(Environment.UserName)));

        private static int lastTicket;

        /// <summary>
        /// The Steam id of the local user.
        /// </summary>
        public static CSteamID GetSteamID()
        {
            return localUser;
        }

        /// <summary>
        /// Writes an auth ticket for the local user (its account id, 4 bytes) into pTicket.
        /// </summary>
        public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
        {
            byte[] ticket = BitConverter.GetBytes(localUser.GetAccountID().m_AccountID);
            pcbTicket = (uint)Math.Min(ticket.Length, Math.Min(cbMaxTicket, pTicket.Length));
            Array.Copy(ticket, pTicket, pcbTicket);
            return new HAuthTicket((uint)Interlocked.Increment(ref lastTicket));
        }

        /// <summary>
        /// FNV-1a hash of the user name, so the same user always gets the same id.
        /// </summary>
        private static uint AccountIdOf(string userName)
        {
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(userName))
            {
                hash = (hash ^ b) * 16777619;
            }
            return hash;
        }
    }
}
