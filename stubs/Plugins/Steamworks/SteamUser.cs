// Stands in for Steamworks.NET's SteamUser: one fixed user, logged on while the API runs.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    /// <summary>
    /// The logged-on user, auth tickets and sessions, and licences.
    /// </summary>
    public static class SteamUser
    {
        /// <summary>
        /// The logged-on user's name.
        /// </summary>
        internal const string k_personaName = "Player";

        private const ulong k_userSteamId = 76561197960287930UL;
        private const int k_ticketSize = 12;

        private static uint s_nextTicket = 1;
        private static Dictionary<uint, ulong> s_liveTickets = new Dictionary<uint, ulong>();
        private static HashSet<ulong> s_openSessions = new HashSet<ulong>();

        /// <summary>
        /// The user's id; the same in every run.
        /// </summary>
        public static CSteamID GetSteamID()
        {
            return new CSteamID(k_userSteamId);
        }

        /// <summary>
        /// True while the API runs: the user is always logged on then.
        /// </summary>
        public static bool BLoggedOn()
        {
            return SteamAPI.IsInitialised;
        }

        /// <summary>
        /// Writes a ticket for the user into pTicket (its length into pcbTicket) and returns its
        /// handle; an invalid handle when the API is not started or the buffer is too small.
        /// </summary>
        public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
        {
            pcbTicket = 0;
            if (!SteamAPI.CheckInitialised("GetAuthSessionTicket") || pTicket == null || cbMaxTicket < k_ticketSize || pTicket.Length < k_ticketSize)
            {
                return new HAuthTicket(0);
            }
            uint ticket = s_nextTicket++;
            BitConverter.GetBytes(k_userSteamId).CopyTo(pTicket, 0);
            BitConverter.GetBytes(ticket).CopyTo(pTicket, 8);
            s_liveTickets.Add(ticket, k_userSteamId);
            pcbTicket = k_ticketSize;
            return new HAuthTicket(ticket);
        }

        /// <summary>
        /// Opens an auth session for steamID with a ticket from GetAuthSessionTicket: the ticket
        /// must be live and issued for that id, and the id must have no session open.
        /// </summary>
        public static EBeginAuthSessionResult BeginAuthSession(byte[] pAuthTicket, int cbAuthTicket, CSteamID steamID)
        {
            if (pAuthTicket == null || cbAuthTicket != k_ticketSize || pAuthTicket.Length < k_ticketSize)
            {
                return EBeginAuthSessionResult.k_EBeginAuthSessionResultInvalidTicket;
            }
            ulong owner;
            ulong ticketUser = BitConverter.ToUInt64(pAuthTicket, 0);
            uint ticket = BitConverter.ToUInt32(pAuthTicket, 8);
            if (!s_liveTickets.TryGetValue(ticket, out owner) || owner != ticketUser || owner != steamID.m_SteamID)
            {
                return EBeginAuthSessionResult.k_EBeginAuthSessionResultInvalidTicket;
            }
            if (!s_openSessions.Add(steamID.m_SteamID))
            {
                return EBeginAuthSessionResult.k_EBeginAuthSessionResultDuplicateRequest;
            }
            return EBeginAuthSessionResult.k_EBeginAuthSessionResultOK;
        }

        /// <summary>
        /// Closes steamID's auth session.
        /// </summary>
        public static void EndAuthSession(CSteamID steamID)
        {
            s_openSessions.Remove(steamID.m_SteamID);
        }

        /// <summary>
        /// Withdraws a ticket from GetAuthSessionTicket; sessions can no longer begin with it.
        /// </summary>
        public static void CancelAuthTicket(HAuthTicket hAuthTicket)
        {
            s_liveTickets.Remove(hAuthTicket.m_HAuthTicket);
        }

        /// <summary>
        /// Always refuses: no user holds a licence here, so nothing passes a licence check.
        /// </summary>
        public static EUserHasLicenseForAppResult UserHasLicenseForApp(CSteamID steamID, AppId_t appID)
        {
            return EUserHasLicenseForAppResult.k_EUserHasLicenseResultDoesNotHaveLicense;
        }
    }
}
