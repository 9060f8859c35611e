// Stands in for Steamworks.NET (namespace Steamworks), the Steam client API. No Steam here: a plain
// stand-in that keeps stats and achievements in memory for the life of the process and answers
// requests through callbacks delivered by SteamAPI.RunCallbacks (SteamManager.Update calls it).
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public enum EResult { k_EResultOK = 1, k_EResultFail = 2, k_EResultInvalidParam = 8 }

    public struct AppId_t
    {
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
        public override string ToString() { return m_AppId.ToString(); }
    }

    /// <summary>A game id made from an app id: the same number.</summary>
    public struct CGameID
    {
        public ulong m_GameID;
        public CGameID(AppId_t nAppID) { m_GameID = nAppID.m_AppId; }
        public static explicit operator ulong(CGameID id) { return id.m_GameID; }
        public override string ToString() { return m_GameID.ToString(); }
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    public static class SteamUtils
    {
        /// <summary>A made-up app id: the stand-in is no real product.</summary>
        public const uint StandInAppId = 999999;

        public static AppId_t GetAppID() { return new AppId_t(StandInAppId); }
    }

    /// <summary>A handler registered for one callback type; every registered handler gets each
    /// callback of its type (a handler whose behaviour was destroyed is dropped; an exception in
    /// one is logged and the others still run).</summary>
    public class Callback<T>
    {
        internal static readonly List<Callback<T>> all = new List<Callback<T>>();
        readonly Action<T> handler;

        Callback(Action<T> handler) { this.handler = handler; }

        public static Callback<T> Create(Action<T> func)
        {
            Callback<T> c = new Callback<T>(func);
            all.Add(c);
            return c;
        }

        internal static void Dispatch(T data)
        {
            foreach (Callback<T> c in all.ToArray())
            {
                if (c.handler.Target is UnityEngine.Object owner && owner == null) { all.Remove(c); continue; }
                try { c.handler(data); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); }
            }
        }
    }

    public static class SteamAPI
    {
        static readonly List<Action> due = new List<Action>();

        internal static void Queue<T>(T data) { due.Add(() => Callback<T>.Dispatch(data)); }

        /// <summary>Delivers the callbacks queued since the last run.</summary>
        public static void RunCallbacks()
        {
            Action[] now = due.ToArray();
            due.Clear();
            foreach (Action a in now) a();
        }
    }

    public static class SteamUserStats
    {
        static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        static readonly HashSet<string> achieved = new HashSet<string>();
        static readonly List<string> setSinceStore = new List<string>();

        static ulong GameId { get { return (ulong)new CGameID(SteamUtils.GetAppID()); } }

        public static bool RequestCurrentStats()
        {
            SteamAPI.Queue(new UserStatsReceived_t { m_nGameID = GameId, m_eResult = EResult.k_EResultOK });
            return true;
        }

        /// <summary>A stat never set reads 0.</summary>
        public static bool GetStat(string pchName, out int pData)
        {
            stats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            stats[pchName] = nData;
            return true;
        }

        /// <summary>Every name counts as a registered achievement.</summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achieved.Contains(pchName);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            achieved.Add(pchName);
            if (!setSinceStore.Contains(pchName)) setSinceStore.Add(pchName);
            return true;
        }

        /// <summary>"name" gives the achievement's api name (there are no display texts here);
        /// any other key gives "".</summary>
        public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
        {
            return pchKey == "name" ? pchName : "";
        }

        /// <summary>Clears every stat (and every achievement too, if asked): a fresh account.</summary>
        public static bool ResetAllStats(bool bAchievementsToo)
        {
            stats.Clear();
            if (bAchievementsToo) { achieved.Clear(); setSinceStore.Clear(); }
            return true;
        }

        public static bool StoreStats()
        {
            SteamAPI.Queue(new UserStatsStored_t { m_nGameID = GameId, m_eResult = EResult.k_EResultOK });
            foreach (string name in setSinceStore)
                SteamAPI.Queue(new UserAchievementStored_t { m_nGameID = GameId, m_rgchAchievementName = name });
            setSinceStore.Clear();
            return true;
        }
    }
}
