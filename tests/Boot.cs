/*
 * Boot and title-screen tests: the logo's timeout and key skip, the managers made from prefabs,
 * the title menu and its canvases, save-version checks, the big-head code, New Game, Continue, the
 * loading screens and a Steam achievement. TitleTest adds helpers that later tests share. Title()
 * plays the logo, then the title. Click() presses a button by invoking its listeners. Save()
 * writes an AES save that the title reads when it loads. A test that needs a save must call Save
 * before Title, then drive frames with Host and end with Clean.
 */
using System.Collections.Generic;
using System.Linq;
using CI.QuickSave;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public abstract class TitleTest : GameTest
{
    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    /// <summary>
    /// First throws if no Button has that name. The listeners are invoked directly, so a button
    /// that is hidden or not interactable still fires.
    /// </summary>
    protected static void Click(string name) => Object.FindObjectsOfType<Button>().First(b => b.name == name).onClick.Invoke();
    protected static MainMenuNav Title()
    {
        // A frame is stepped after each load so the loaded scene's objects run before the next
        // scene replaces them.
        Host.Load("logo"); Host.Step(); Host.Load("title"); Host.Step();
        return Find<MainMenuNav>();
    }
    /// <summary>
    /// Every save written here uses AES with this password. The title can only read these saves if
    /// it decrypts with the same mode and password.
    /// </summary>
    protected static QuickSaveSettings Aes => new QuickSaveSettings { SecurityMode = SecurityMode.Aes, Password = "<SAVE_PASSWORD>" };
    /// <summary>
    /// kv alternates key and value, so its length must be even. For example, Save("Elog",
    /// "version", 1) writes key "version" as 1 under root "Elog", and Commit stores it.
    /// </summary>
    protected static void Save(string root, params object[] kv)
    {
        QuickSaveWriter w = QuickSaveWriter.Create(root, Aes);
        for (int i = 0; i < kv.Length; i += 2) w.Write((string)kv[i], kv[i + 1]);
        w.Commit();
    }
    protected static bool Achieved(string name) { SteamUserStats.GetAchievement(name, out bool a); return a; }
}

public class Boot : TitleTest
{
    /// <summary>
    /// Clears Steam stats and achievements before each test, because xUnit builds a new instance
    /// for every test.
    /// </summary>
    public Boot() { SteamUserStats.ResetAllStats(true); }

    [Fact]
    public void LogoGoesToTitleAfterNineSecondsOrAtOnceOnAKey()
    {
        int loads = 0;
        // Registers "title" again as build index 1, wrapping its builder in a counter so each load
        // can be counted.
        Host.Register("title", 1, () => { loads++; Scenes.Title(); });
        Host.Load("logo");
        // 8.9 s in 0.1 s steps still shows the logo. Another 0.3 s reaches 9.2 s, which is past
        // nine seconds, and the title has loaded exactly once.
        Host.Run(8.9f, 0.1f);
        Assert.Equal("logo", Scene);
        Host.Run(0.3f, 0.1f);
        Assert.Equal(("title", 1), (Scene, loads));
        Host.Load("logo");
        // The sound is fetched before the skip, because LogoHandler leaves with the logo scene.
        AudioSource sound = Find<LogoHandler>().GetComponent<AudioSource>();
        Host.Hold(KeyCode.Space, true);
        Host.Run(10, 0.1f);
        Assert.Equal(("title", 2, false), (Scene, loads, sound.isPlaying));
        Clean();
    }

    [Fact]
    public void ManagersComeFromPrefabsAndLiveOn()
    {
        Host.Load("logo"); Host.Step();
        DataManager first = DataManager.Ins;
        StaticDataManager sdm = StaticDataManager.Ins;
        FPSlimiter fps = Find<FPSlimiter>();
        Host.Load("title");
        // Read right after the title load and before its frame runs, so it can be compared with
        // the logo's DataManager and with the one after the step.
        DataManager run = DataManager.Ins;
        Host.Step();
        Assert.True(first != run && run == DataManager.Ins && run == Find<ManagerLoader>().dataManager.GetComponent<DataManager>());
        Assert.True(DataManager.Ins.gameObject.scene.IsValid());
        Assert.True(SteamManager.Initialized && SteamHandler.Ins);
        Host.Build(() => { ManagerLoader l = Scenes.Add<ManagerLoader>("Live"); l.dataManager = DataManager.Ins.gameObject; l.steamManager = SteamHandler.Ins.gameObject; });
        Host.Step();
        Assert.Contains("I'm here", Host.Log);
        Assert.Single(Object.FindObjectsOfType<SteamHandler>());
        Click("New Game"); Host.Run(2, 0.1f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.True(sdm && fps && StaticDataManager.Ins == sdm && run && DataManager.Ins == run);
        // With limitFPS off, a frame leaves 144 as it is. Once limitFPS is on, the next frame sets
        // the target to 60.
        Application.targetFrameRate = 144; Host.Step();
        Assert.Equal(144, Application.targetFrameRate);
        DataManager.Ins.limitFPS = true; Host.Step();
        Assert.Equal(60, Application.targetFrameRate);
        Clean();
    }

    [Fact]
    public void TitleMenuShowsBuildReadsTwitchAndSwitchesCanvases()
    {
        Save("Elog", "version", 1);
        Save("twitch", "twitchauth", "a", "twitchchannel", "c", "twitchname", "n", "connected", true, "twitchinton", true);
        // Seeds UnityEngine.Random so that any random choice made while the title runs is
        // repeatable.
        Random.InitState(1);
        MainMenuNav nav = Title();
        DataManager d = DataManager.Ins;
        Assert.Equal("Build 1.0", nav.version.text);
        Assert.True(nav.load.interactable && !nav.saveWarning.activeSelf);
        Assert.Equal(("a", "c", "n", true, true), (d.twitchauth, d.twitchchannel, d.twitchname, d.connected, d.twitchintOn));
        Click("Options");
        Assert.True(nav.optionsCanvas.activeSelf && !nav.mainCanvas.activeSelf && nav.gamma.isPlaying);
        Click("Key Bindings");
        Assert.True(nav.keyBindCanvas.activeSelf && !nav.optionsCanvas.activeSelf && !nav.gamma.isPlaying);
        Click("Back");
        Assert.True(nav.optionsCanvas.activeSelf && !nav.keyBindCanvas.activeSelf && nav.gamma.isPlaying);
        Click("Apply");
        Assert.True(nav.mainCanvas.activeSelf && !nav.optionsCanvas.activeSelf && !nav.gamma.isPlaying);
        // Over 1 s the ship turns by 10 degrees, compared after rounding to whole degrees.
        Quaternion start = nav.ship.transform.rotation;
        Host.Run(1, 0.05f);
        Assert.Equal(10, Quaternion.Angle(start, nav.ship.transform.rotation), 0);
        Host.Run(200, 0.5f);
        // The ship's Animator records its plays in order: To, From, then To again within 200 s.
        Assert.Equal(new[] { "shipAnimTo", "shipAnimFrom", "shipAnimTo" }, nav.ship.GetComponent<Animator>().played.Take(3));
        Click("Quit");
        Assert.True(Host.QuitRequested);
        Clean();
    }

    [Theory] // a save of another version, or of none, is deleted
    [InlineData(2)]
    [InlineData(null)]
    public void SaveOfAnotherVersionIsDeleted(int? version)
    {
        // A null version writes a save with no "version" key at all. Both that save and a save of
        // version 2 must be deleted, the warning shown and Load disabled.
        if (version == null) Save("Elog", "DM-scene", 3); else Save("Elog", "version", version);
        MainMenuNav nav = Title();
        Assert.True(!QuickSaveRoot.Exists("Elog") && nav.saveWarning.activeSelf && !nav.load.interactable);
        Clean();
    }

    [Theory] // the big-head code
    [InlineData("87bh29", true)]
    [InlineData("87bh2", false)]
    public void BigHeadCode(string typed, bool match)
    {
        MainMenuNav nav = Title();
        Host.Run(0.1f);
        // "87bh29" is the full code. "87bh2" is one character short and must leave the cheat, the
        // big head, both messages and the achievement all unset.
        Host.Type(typed); Host.Step();
        Assert.Equal(match, StaticDataManager.Ins.bigHead);
        Assert.Equal(match, DataManager.Ins._cheat);
        Assert.Equal(match ? "Little Guy!" : null, nav.codePost[0].text);
        Assert.Equal(nav.codePost[0].text, nav.codePost[1].text);
        Host.Run(3, 0.1f);
        // After 3 s both code messages are cleared back to null.
        Assert.True(nav.codePost[0].text == null && nav.codePost[1].text == null);
        Assert.Equal(match, Achieved("TS_CHEAT"));
        Clean();
    }

    [Fact]
    public void NewGameLoadsTutorialThenMain()
    {
        MainMenuNav nav = Title();
        Assert.False(nav.load.interactable);
        Click("New Game"); Host.Step();
        Assert.Equal(("LoadTut", false), (Scene, DataManager.Ins.casualPlay));
        Title();
        // With the tutorial marked complete, Casual goes to LoadMain and sets casualPlay instead
        // of going through LoadTut.
        StaticDataManager.Ins.tutorialComplete = true;
        Click("Casual"); Host.Step();
        Assert.Equal(("LoadMain", true), (Scene, DataManager.Ins.casualPlay));
        Clean();
    }

    [Theory] // with a save the warning comes first; cancel clears the casual choice
    [InlineData(false)]
    [InlineData(true)]
    public void NewGameOverASaveWarnsFirst(bool cancelFirst)
    {
        Save("Elog", "version", 1);
        Title();
        // The panel that opens and closes is the parent of newWarning.
        GameObject panel = Find<NewGame>().newWarning.transform.parent.gameObject;
        Click("Casual");
        Assert.True(panel.activeSelf);
        if (cancelFirst)
        {
            Click("Cancel");
            Assert.False(panel.activeSelf);
            Click("New Game");
        }
        Host.Step();
        Assert.Equal("title", Scene);
        Click("Continue"); Host.Step();
        // Continue always reaches LoadTut and deletes the save. casualPlay stays true only when
        // Casual's choice was not cancelled first.
        Assert.Equal(("LoadTut", !cancelFirst, false), (Scene, DataManager.Ins.casualPlay, QuickSaveRoot.Exists("Elog")));
        Clean();
    }

    [Theory]
    [InlineData(3, "LoadMain")]
    [InlineData(4, "LoadEnd")]
    [InlineData(2, "title")]
    public void ContinueOpensTheSavedLevelsLoader(int scene, string loader)
    {
        // The saved scene picks the loader: 3 opens LoadMain, 4 opens LoadEnd, and 2 stays on the
        // title. DataManager.scene holds the saved number in each case.
        Save("Elog", "version", 1, "DM-scene", scene);
        Title();
        Click("Load"); Host.Step();
        Assert.Equal((loader, scene), (Scene, DataManager.Ins.scene));
        Clean();
    }

    [Fact]
    public void LoadingShowsATipAndLoadsTheTarget()
    {
        Title();
        HashSet<string> tips = new HashSet<string>();
        // Forty loads of LoadTut collect every tip shown. Exactly six distinct texts, none of them
        // null, are expected.
        for (int i = 0; i < 40; i++) { Host.Load("LoadTut"); tips.Add(Find<Text>().text); }
        Assert.Equal(6, tips.Count);
        Assert.DoesNotContain(null, tips);
        Host.Load("LoadMain");
        Assert.Equal(3, DataManager.Ins.scene);
        // LoadMain stays active through 0.9 s, and by 1.1 s build index 3 is active.
        Host.Run(0.9f, 0.1f);
        Assert.Equal("LoadMain", Scene);
        Host.Run(0.2f, 0.1f);
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        Clean();
    }

    [Fact]
    public void AchievementUnlocksOnceStatsArrive()
    {
        Title();
        SteamManager steam = Find<SteamManager>();
        // With SteamManager disabled, setting Tablet does not unlock the achievement. It also
        // stays locked after Steam is re-enabled, until Tablet is set again, which unlocks it and
        // sets the stat to 1.
        steam.enabled = false;
        DataManager.Ins.Tablet = true;
        Host.Run(0.5f);
        Assert.False(Achieved("TS_TABLET"));
        steam.enabled = true;
        Host.Run(0.1f);
        Assert.False(Achieved("TS_TABLET"));
        DataManager.Ins.Tablet = true;
        Host.Run(0.1f);
        SteamUserStats.GetStat("TS_TABLET", out int stat);
        Assert.True(Achieved("TS_TABLET") && stat == 1);
        Assert.Contains("Achievement 'TS_TABLET' unlocked!", Host.Log);
        Clean();
    }
}
