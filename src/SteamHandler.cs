/*
 * Keeps Steam achievement progress in sync. Gameplay code reports events through
 * ChangeAchievementState, which only sets an integer counter to 1. Each frame, Update first asks
 * Steam for the stored stats. Once OnUserStatsReceived has loaded them, Update unlocks each
 * not-yet-achieved achievement whose counter is nonzero and writes all counters back. Steam
 * answers asynchronously through the three callbacks registered in OnEnable, and a rejected store
 * triggers a reload. Enum member names double as the achievement and stat names sent to Steam, and
 * every entry point does nothing while SteamManager reports Steam uninitialized.
 */
using UnityEngine;
using Steamworks;

public class SteamHandler : MonoBehaviour {

    public static SteamHandler Ins;
    /// <summary>
    /// Members are converted with ToString for SetAchievement and GetAchievement, and the same
    /// spellings are used as stat names, so renaming one changes the ID sent to Steam. The numeric
    /// values are not the keys accepted by ChangeAchievementState.
    /// </summary>
    private enum Achievement : int
    {
        TS_FLASHLIGHT = 0,
        TS_HIDE = 1,
        TS_LIGHTOFMINE = 2,
        TS_TURBOBUTTON = 3,
        TS_TUTORIAL = 4,
        TS_DIE = 5,
        TS_ENDGAME = 6,
        TS_CARD = 7,
        TS_FLDIE = 8,
        TS_ROOM1 = 9,
        TS_ROOM2 = 10,
        TS_ROOM3 = 11,
        TS_ROOM4 = 12,
        TS_STAY = 13,
        TS_EGG1 = 14,
        TS_DARK = 15,
        TS_NOSAVE = 16,
        TS_PBUTTONS = 17,
        TS_NOSEE = 18,
        TS_CHEAT = 19,
        TS_INTERFACE = 20,
        TS_IVOTED = 21,
        TS_DATAMINE = 22,
        TS_TABLET = 23,
        TS_NOKILL = 24,
    };

    /// <summary>
    /// Local record per achievement. m_bAchieved starts false, is filled from Steam in
    /// OnUserStatsReceived and set by UnlockAchievement, and Update skips any entry where it is
    /// true.
    /// </summary>
    private class Achievement_t
    {
        public Achievement m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        public bool m_bAchieved;

        public Achievement_t(Achievement achievementID, string name, string desc)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;
        }
    }

    /// <summary>
    /// Lookups go through each entry's ID in a switch, not its position, so the order here does not
    /// matter. The names and descriptions given here are replaced with Steam's display attributes
    /// when GetAchievement succeeds on load.
    /// </summary>
    private Achievement_t[] m_Achievements = new Achievement_t[] {
        new Achievement_t(Achievement.TS_FLASHLIGHT, "This Little Light Of Mine", "Find the flashlight"),
        new Achievement_t(Achievement.TS_HIDE, "10/10 would hide again", "Successfully hide while monster passes your hiding spot"),
        new Achievement_t(Achievement.TS_LIGHTOFMINE, "I'm Gonna Let It Shine", "Turn on the flashlight"),
        new Achievement_t(Achievement.TS_TURBOBUTTON, "Switch it into turbo!", "It does nothing..."),
        new Achievement_t(Achievement.TS_TUTORIAL, "Next subject please.", "Finish the tutorial sequence"),
        new Achievement_t(Achievement.TS_DIE, "It was bound to happen", "Die"),
        new Achievement_t(Achievement.TS_ENDGAME, "Maze Bright", "Beat the game"),
        new Achievement_t(Achievement.TS_CARD, "All Access", "Collect all card compenents"),
        new Achievement_t(Achievement.TS_FLDIE, "I'm right here!", "Die while hiding."),
        new Achievement_t(Achievement.TS_ROOM1, "Shurin Complete", "Solve testing room Shurin"),
        new Achievement_t(Achievement.TS_ROOM2, "Amada Complete", "Solve testing room Amada"),
        new Achievement_t(Achievement.TS_ROOM3, "Wilrem Complete", "Solve testing room Wilrem"),
        new Achievement_t(Achievement.TS_ROOM4, "Ark Complete", "Solve testing room Ark"),
        new Achievement_t(Achievement.TS_STAY, "Stay Down Here", "Try to leave end area"),
        new Achievement_t(Achievement.TS_EGG1, "The Secret is Real", "Find an easter egg"),
        new Achievement_t(Achievement.TS_DARK, "Out in the Black", "Beat the game without charging the flashlight"),
        new Achievement_t(Achievement.TS_NOSAVE, "Clean Run", "Beat the game without loading a save file."),
        new Achievement_t(Achievement.TS_PBUTTONS, "I've Clicked Everything", "Press all placebo buttons"),
        new Achievement_t(Achievement.TS_NOSEE, "I'm Invisible!", "Beat the game without being seen"),
        new Achievement_t(Achievement.TS_CHEAT, "Game Genie", "Enter a cheat code"),
        new Achievement_t(Achievement.TS_INTERFACE, "I AM INTERFACED!!!", "Connect to Twitch with twitch integration."),
        new Achievement_t(Achievement.TS_IVOTED, "I voted!", "Have viewers vote for your achievement."),
        new Achievement_t(Achievement.TS_DATAMINE, "Data Miner", "Access all data ports."),
        new Achievement_t(Achievement.TS_TABLET, "iTab", "Find the data tablet."),
        new Achievement_t(Achievement.TS_NOKILL, "Not A Killer", "Find another way in.")
    };

    /// <summary>
    /// Cached in OnEnable and compared with each callback's game ID so that results for other games
    /// are ignored.
    /// </summary>
    private CGameID m_GameID;

    /// <summary>
    /// Stays false until RequestCurrentStats returns true, then stays true unless OnEnable runs
    /// again.
    /// </summary>
    private bool m_bRequestedStats;
    /// <summary>
    /// Set only when Steam returns stats successfully; Update evaluates nothing before then.
    /// </summary>
    private bool m_bStatsValid;
    /// <summary>
    /// Raised by UnlockAchievement and cleared only when StoreStats succeeds, so a failed store is
    /// retried on the next frame.
    /// </summary>
    private bool m_bStoreStats;
    /// <summary>
    /// Per-achievement counters, set only to 1 by ChangeAchievementState, loaded from and written
    /// to the Steam stat of the matching enum name; a nonzero value makes Update unlock that
    /// achievement.
    /// </summary>
    private int m_flashLightFound;
    private int m_turboButton;
    private int m_hide;
    private int m_turnOn;
    private int m_tutorial;
    private int m_die;
    private int m_beatGame;
    private int m_cardCollect;
    private int m_hideDie;
    private int m_shurin;
    private int m_amada;
    private int m_wilrem;
    private int m_ark;
    private int m_stayDown;
    private int m_eedev;
    private int m_noCharge;
    private int m_cleanRun;
    private int m_pButtons;
    private int m_noSee;
    private int m_cheat;
    private int m_interface;
    private int m_ivoted;
    private int m_dataMine;
    private int m_tablet;
    private int m_nokill;

    /// <summary>
    /// Hold the registrations created in OnEnable.
    /// </summary>
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    // Use this for initialization
    void Awake () {
        // Survives scene loads. Ins is overwritten on every Awake, so the most recently awakened
        // instance is the one reached through Ins.
        DontDestroyOnLoad(this);
        Ins = this;
	}

    /// <summary>
    /// When Steam is not initialized this returns before registering any callback, leaving m_GameID
    /// at its default value.
    /// </summary>
    void OnEnable()
    {
        if (!SteamManager.Initialized)
            return;

        // Cache the GameID for use in the Callbacks
        m_GameID = new CGameID(SteamUtils.GetAppID());

        // Results of requesting and storing stats, and of storing achievements, arrive through
        // these handlers rather than as return values.
        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
        m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

        // These need to be reset to get the stats upon an Assembly reload in the Editor.
        m_bRequestedStats = false;
        m_bStatsValid = false;
        // Logs the cached game ID.
        print(m_GameID);
    }

    /// <summary>
    /// Entry point for gameplay events: key selects a counter and sets it to 1 if it is still 0, so
    /// repeated calls change nothing. Keys 1 to 25 are handled and any other value is ignored.
    /// Nothing is sent to Steam here; the next Update sees the nonzero counter and unlocks.
    /// OnUserStatsReceived overwrites every counter with Steam's stored value, so a counter set
    /// before stats arrive takes that value instead.
    /// </summary>
    public void ChangeAchievementState(int key)
    {
        if (!SteamManager.Initialized)
            return;

        // Keys do not equal enum values. Key 1 sets m_flashLightFound (TS_FLASHLIGHT, 0), key 2
        // sets m_turboButton (TS_TURBOBUTTON, 3), key 3 sets m_hide (TS_HIDE, 1), and key 15 sets
        // m_noCharge for TS_DARK.
        switch (key)
        {
            case 1:
                // Only a 0 counter is changed, so a value loaded from Steam is never lowered here.
                if (m_flashLightFound == 0)
                    m_flashLightFound = 1;
                break;

            case 2:
                if (m_turboButton == 0)
                    m_turboButton = 1;
                break;

            case 3:
                if (m_hide == 0)
                    m_hide = 1;
                break;

            case 4:
                if (m_turnOn == 0)
                    m_turnOn = 1;
                break;

            case 5:
                if (m_tutorial == 0)
                    m_tutorial = 1;
                break;

            case 6:
                if (m_die == 0)
                    m_die = 1;
                break;

            case 7:
                if (m_beatGame == 0)
                    m_beatGame = 1;
                break;

            case 8:
                if (m_cardCollect == 0)
                    m_cardCollect = 1;
                break;

            case 9:
                if (m_hideDie == 0)
                    m_hideDie = 1;
                break;

            case 10:
                if (m_shurin == 0)
                    m_shurin = 1;
                break;

            case 11:
                if (m_amada == 0)
                    m_amada = 1;
                break;

            case 12:
                if (m_wilrem == 0)
                    m_wilrem = 1;
                break;

            case 13:
                if (m_ark == 0)
                    m_ark = 1;
                break;

            case 14:
                if (m_stayDown == 0)
                    m_stayDown = 1;
                break;

            case 15:
                if (m_noCharge == 0)
                    m_noCharge = 1;
                break;

            case 16:
                if (m_cleanRun == 0)
                    m_cleanRun = 1;
                break;

            case 17:
                if (m_pButtons == 0)
                    m_pButtons = 1;
                break;

            case 18:
                if (m_noSee == 0)
                    m_noSee = 1;
                break;

            case 19:
                if (m_cheat == 0)
                    m_cheat = 1;
                break;
            // Key 20 sets m_eedev, which Update and the stats use for TS_EGG1.
            case 20:
                if (m_eedev == 0)
                    m_eedev = 1;
                break;

            case 21:
                if (m_interface == 0)
                    m_interface = 1;
                break;

            case 22:
                if (m_ivoted == 0)
                    m_ivoted = 1;
                break;

            case 23:
                if (m_dataMine == 0)
                    m_dataMine = 1;
                break;

            case 24:
                if (m_tablet == 0)
                    m_tablet = 1;
                break;

            case 25:
                if (m_nokill == 0)
                    m_nokill = 1;
                break;
        }
    }

    // Update is called once per frame
    void Update () {
        // Each frame runs three steps in order. It requests stats until the request is accepted,
        // evaluates achievements once stats are valid, then stores if an unlock flagged it. The
        // last two steps are skipped until OnUserStatsReceived has run.
        if (!SteamManager.Initialized)
            return;

        // Get info from Steam
        if (!m_bRequestedStats)
        {
            // Is Steam Loaded? if no, can't get stats, done
            if (!SteamManager.Initialized)
            {
                // Marking the request as made stops Update from trying again.
                m_bRequestedStats = true;
                return;
            }
            // If yes, request our stats
            bool bSuccess = SteamUserStats.RequestCurrentStats();

            // This function should only return false if we weren't logged in, and we already checked that.
            // But handle it being false again anyway, just ask again later.
            m_bRequestedStats = bSuccess;
        }

        // Counters set via ChangeAchievementState wait here until Steam's stats have loaded.
        if (!m_bStatsValid)
            return;

        // Evaluate achievements
        foreach(Achievement_t achievement in m_Achievements)
        {
            // Achieved entries are skipped, so each achievement is unlocked at most once per load.
            // A nonzero counter for one that Steam already reports as achieved triggers no store.
            if (achievement.m_bAchieved)
                continue;

            // Worked trace: ChangeAchievementState(1) sets m_flashLightFound to 1. This frame then
            // reaches TS_FLASHLIGHT and calls UnlockAchievement, and the store block below writes
            // all counters and calls StoreStats in the same frame.
            switch(achievement.m_eAchievementID)
            {
                case Achievement.TS_FLASHLIGHT:
                    if (m_flashLightFound != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_TURBOBUTTON:
                    if (m_turboButton != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_HIDE:
                    if (m_hide != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_TUTORIAL:
                    if (m_tutorial != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_LIGHTOFMINE:
                    if (m_turnOn != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_DIE:
                    if (m_die != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_ENDGAME:
                    if (m_beatGame != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_CARD:
                    if(m_cardCollect != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_FLDIE:
                    if (m_hideDie != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_ROOM1:
                    if (m_shurin != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_ROOM2:
                    if (m_amada != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_ROOM3:
                    if (m_wilrem != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_ROOM4:
                    if (m_ark != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_STAY:
                    if (m_stayDown != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_DARK:
                    if (m_noCharge != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_NOSAVE:
                    if (m_cleanRun != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_PBUTTONS:
                    if (m_pButtons != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_NOSEE:
                    if (m_noSee != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_CHEAT:
                    if (m_cheat != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                // TS_EGG1 is driven by m_eedev, which key 20 sets.
                case Achievement.TS_EGG1:
                    if (m_eedev != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_INTERFACE:
                    if (m_interface != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_IVOTED:
                    if (m_ivoted != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_DATAMINE:
                    if (m_dataMine != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_TABLET:
                    if (m_tablet != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;

                case Achievement.TS_NOKILL:
                    if (m_nokill != 0)
                    {
                        UnlockAchievement(achievement);
                    }
                    break;
            }
        }

        //Store Stats
        if (m_bStoreStats)
        {
            // Every counter is written on each store, under the same name its value was loaded
            // from in OnUserStatsReceived.
            SteamUserStats.SetStat("TS_FLASHLIGHT", m_flashLightFound);
            SteamUserStats.SetStat("TS_TURBOBUTTON", m_turboButton);
            SteamUserStats.SetStat("TS_HIDE", m_hide);
            SteamUserStats.SetStat("TS_TUTORIAL", m_tutorial);
            SteamUserStats.SetStat("TS_LIGHTOFMINE", m_turnOn);
            SteamUserStats.SetStat("TS_DIE", m_die);
            SteamUserStats.SetStat("TS_ENDGAME", m_beatGame);
            SteamUserStats.SetStat("TS_CARD", m_cardCollect);
            SteamUserStats.SetStat("TS_FLDIE", m_hideDie);
            SteamUserStats.SetStat("TS_ROOM1", m_shurin);
            SteamUserStats.SetStat("TS_ROOM2", m_amada);
            SteamUserStats.SetStat("TS_ROOM3", m_wilrem);
            SteamUserStats.SetStat("TS_ROOM4", m_ark);
            SteamUserStats.SetStat("TS_STAY", m_stayDown);
            SteamUserStats.SetStat("TS_EGG1", m_eedev);
            SteamUserStats.SetStat("TS_DARK", m_noCharge);
            SteamUserStats.SetStat("TS_NOSAVE", m_cleanRun);
            SteamUserStats.SetStat("TS_PBUTTONS", m_pButtons);
            SteamUserStats.SetStat("TS_NOSEE", m_noSee);
            SteamUserStats.SetStat("TS_CHEAT", m_cheat);
            SteamUserStats.SetStat("TS_INTERFACE", m_interface);
            SteamUserStats.SetStat("TS_IVOTED", m_ivoted);
            SteamUserStats.SetStat("TS_DATAMINE", m_dataMine);
            SteamUserStats.SetStat("TS_TABLET", m_tablet);
            SteamUserStats.SetStat("TS_NOKILL", m_nokill);

            // If StoreStats returns false, m_bStoreStats stays true and the whole write is
            // repeated next frame. The outcome of an accepted store arrives later in
            // OnUserStatsStored.
            bool bSuccess = SteamUserStats.StoreStats();

            m_bStoreStats = !bSuccess;
        }
    }

    /// <summary>
    /// Sets the local flag first so Update's loop skips this entry from now on, then defers the
    /// write to the store block at the end of the same Update.
    /// </summary>
    private void UnlockAchievement(Achievement_t achievement)
    {
        achievement.m_bAchieved = true;

        // mark it down
        SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());

        // Store stats end of frame
        m_bStoreStats = true;
    }

    #region Steam Callbacks
    /// <summary>
    /// Handles the answer to RequestCurrentStats, and OnUserStatsStored also calls it directly to
    /// reload after a rejected store. On success it sets m_bStatsValid, refreshes each
    /// achievement's flag and display text, and replaces every counter with Steam's stored value.
    /// </summary>
    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (!SteamManager.Initialized)
            return;

        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // On a failed result, m_bStatsValid keeps its value and m_bRequestedStats stays true,
            // so Update does not request again.
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("Received stats and achievements from Steam\n");

                m_bStatsValid = true;

                // load achievements
                foreach (Achievement_t ach in m_Achievements)
                {
                    // The out parameter writes straight into m_bAchieved, so Update skips any
                    // achievement that Steam already reports.
                    bool ret = SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.m_bAchieved);
                    if (ret)
                    {
                        ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
                        ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");
                    }
                    else
                    {
                        // When the lookup fails, the name and description keep their current
                        // values.
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID + "\nIs it registered in the Steam Partner site?");
                    }
                }

                // Stat names match the ones written in Update. A stored 1 here lets Update unlock
                // the matching achievement if Steam does not already report it.
                SteamUserStats.GetStat("TS_FLASHLIGHT", out m_flashLightFound);
                SteamUserStats.GetStat("TS_TURBOBUTTON", out m_turboButton);
                SteamUserStats.GetStat("TS_HIDE", out m_hide);
                SteamUserStats.GetStat("TS_TUTORIAL", out m_tutorial);
                SteamUserStats.GetStat("TS_LIGHTOFMINE", out m_turnOn);
                SteamUserStats.GetStat("TS_DIE", out m_die);
                SteamUserStats.GetStat("TS_ENDGAME", out m_beatGame);
                SteamUserStats.GetStat("TS_CARD", out m_cardCollect);
                SteamUserStats.GetStat("TS_FLDIE", out m_hideDie);
                SteamUserStats.GetStat("TS_ROOM1", out m_shurin);
                SteamUserStats.GetStat("TS_ROOM2", out m_amada);
                SteamUserStats.GetStat("TS_ROOM3", out m_wilrem);
                SteamUserStats.GetStat("TS_ROOM4", out m_ark);
                SteamUserStats.GetStat("TS_STAY", out m_stayDown);
                SteamUserStats.GetStat("TS_EGG1", out m_eedev);
                SteamUserStats.GetStat("TS_DARK", out m_noCharge);
                SteamUserStats.GetStat("TS_NOSAVE", out m_cleanRun);
                SteamUserStats.GetStat("TS_PBUTTONS", out m_pButtons);
                SteamUserStats.GetStat("TS_NOSEE", out m_noSee);
                SteamUserStats.GetStat("TS_CHEAT", out m_cheat);
                SteamUserStats.GetStat("TS_INTERFACE", out m_interface);
                SteamUserStats.GetStat("TS_IVOTED", out m_ivoted);
                SteamUserStats.GetStat("TS_DATAMINE", out m_dataMine);
                SteamUserStats.GetStat("TS_TABLET", out m_tablet);
                SteamUserStats.GetStat("TS_NOKILL", out m_nokill);
            }
            else
            {
                // Only logged; no retry is made from here.
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    /// <summary>
    /// Handles the result of StoreStats from Update. Only an invalid-parameter result changes
    /// state, by reloading everything from Steam.
    /// </summary>
    private void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("StoreStats - success");
            }
            else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
            {
                // One or more stats we set broke a constraint. They've been reverted,
                // and we should re-iterate the values now to keep in sync.
                Debug.Log("StoreStats - some failed to validate");
                // Fake up a callback here so that we re-load the values.
                UserStatsReceived_t callback = new UserStatsReceived_t();
                // Marking the fake callback OK with this game's ID makes OnUserStatsReceived pass
                // both of its checks and reload flags and counters.
                callback.m_eResult = EResult.k_EResultOK;
                callback.m_nGameID = (ulong)m_GameID;
                OnUserStatsReceived(callback);
            }
            else
            {
                // Other failures are only logged. m_bStoreStats was already cleared when
                // StoreStats returned true, so nothing retries.
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    /// <summary>
    /// Logs achievement store results and changes no state.
    /// </summary>
    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // A maximum progress of 0 is treated as a full unlock; otherwise the callback reports
            // progress toward the maximum.
            if (0 == pCallback.m_nMaxProgress)
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
            else
            {
                // Current and maximum progress are logged as a pair, for example (3,10).
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }

    #endregion
}
