/*
 * Tests the Twitch chat integration against a local ChatServer: each test starts the server,
 * connects raw TCP viewers that send IRC lines, and records every message the game's PT_TwitchChat
 * reports through the static ON_MESSAGE event in heard. Title and SetUp drive the title screen's
 * Twitch panel, Level loads the main level connected to the server, and Seed fixes
 * UnityEngine.Random so a poll asks a chosen question. Network waits go through Until, which steps
 * zero-length frames and sleeps until a condition holds or 5 s pass. Dispose removes the handler,
 * closes the viewers and stops the server, since the static event would otherwise outlive the
 * test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using CI.QuickSave;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using UniTwitchEngine;
using Xunit;
using static Scenes;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class Twitch : GameTest
{
    /// <summary>
    /// got is filled by a background reader thread, so every access locks it.
    /// </summary>
    class Viewer { public TcpClient tcp; public StreamWriter w; public List<string> got = new List<string>(); }
    /// <summary>
    /// Built with port 0; connections read the real one back from server.Port.
    /// </summary>
    readonly ChatServer server = new ChatServer(0);
    readonly List<Viewer> viewers = new List<Viewer>();
    readonly List<string> heard = new List<string>();
    /// <summary>
    /// Kept in a field so Dispose removes the same delegate it added.
    /// </summary>
    readonly PT_TwitchChat.OnMessage onMessage;
    public Twitch() { server.Start(); onMessage = (u, m) => heard.Add(u.chatName + ":" + m); PT_TwitchChat.ON_MESSAGE += onMessage; }
    public override void Dispose() { PT_TwitchChat.ON_MESSAGE -= onMessage; foreach (Viewer v in viewers) v.tcp.Close(); server.Stop(); base.Dispose(); }
    // Network waits: frames of no time until done, for at most 5 s.
    static void Until(Func<bool> done) { DateTime end = DateTime.Now.AddSeconds(5); while (!done()) { Assert.True(DateTime.Now < end, "timed out"); Host.Step(0); Thread.Sleep(5); } }
    // The next Random.Range(min, max) gives want.
    static void Seed(int min, int max, int want) { int s = 0; do Random.InitState(++s); while (Random.Range(min, max) != want); Random.InitState(s); }
    /// <summary>
    /// Invokes onClick directly on the object found by name, without a pointer event.
    /// </summary>
    static void Click(string name) { GameObject.Find(name).GetComponent<Button>().onClick.Invoke(); }
    /// <summary>
    /// Locks got because the reader thread may be appending at the same time.
    /// </summary>
    static bool Got(Viewer v, string s) { lock (v.got) return v.got.Exists(l => l.Contains(s)); }
    /// <summary>
    /// Each text goes as one PRIVMSG to #chan, ended with the writer's CRLF.
    /// </summary>
    static void Say(Viewer v, params string[] texts) { foreach (string t in texts) v.w.WriteLine("PRIVMSG #chan :" + t); }
    Viewer Join(string nick)
    {
        // Added to viewers before anything else, so Dispose closes it even if the join times out.
        Viewer v = new Viewer { tcp = new TcpClient("127.0.0.1", server.Port) };
        viewers.Add(v);
        StreamReader r = new StreamReader(v.tcp.GetStream());
        // The reader stops when the stream ends; exceptions from the socket closing in Dispose are
        // swallowed, and as a background thread it does not keep the process alive.
        new Thread(() => { try { string l; while ((l = r.ReadLine()) != null) lock (v.got) v.got.Add(l); } catch (Exception) { } }) { IsBackground = true }.Start();
        v.w = new StreamWriter(v.tcp.GetStream()) { NewLine = "\r\n", AutoFlush = true };
        // PASS, NICK and JOIN go in one write; the join counts as done once the server sends the
        // end of the names list.
        v.w.WriteLine("PASS oauth:v\r\nNICK " + nick + "\r\nJOIN #chan");
        Until(() => Got(v, "End of /NAMES list"));
        return v;
    }
    /// <summary>
    /// Redirects a chat component to the local server.
    /// </summary>
    PT_TwitchChat Point(PT_TwitchChat chat) { chat.host = "127.0.0.1"; chat.port = server.Port; return chat; }
    /// <summary>
    /// Loads logo before title; before runs once the title is loaded but before the Twitch panel
    /// opens, so a test can preset state the panel reads.
    /// </summary>
    twitchIntegrate Title(Action before = null)
    {
        Host.Load("logo"); Host.Step(); Host.Load("title"); Host.Step();
        before?.Invoke();
        Click("Twitch"); Host.Step();
        twitchIntegrate t = Object.FindObjectOfType<twitchIntegrate>();
        // Also stores the panel's chat in the chat field the tests assert on.
        Point(chat = t.twitchStarter.GetComponent<PT_TwitchChat>());
        return t;
    }
    // Switched on, filled in and connecting on the title, with a viewer in the channel.
    Viewer SetUp()
    {
        twitchIntegrate t = Title();
        t.onorOff.isOn = true; t.channel.text = "Chan"; t.auth.text = "tok";
        // The viewer joins before Connect, so it is already in the channel when the game arrives.
        Viewer v = Join("a");
        Click("Connect");
        return v;
    }
    // Then the main level connected with that timing, or with "5-10 min" chosen on the title.
    Viewer Level(float timing = 0)
    {
        Viewer v = SetUp();
        // A positive timing is set directly; otherwise the 5-10 min option is chosen, which Setup
        // shows stores 300 s.
        if (timing > 0) StaticDataManager.Ins.twitchTimerValue = timing; else Program.Enter("5-10 min");
        Host.Register("main", 3, MainLevel.Build); Host.Load("main");
        Time.fixedDeltaTime = 1;
        Point(chat = MainLevel.chat);
        tig = MainLevel.starter.GetComponent<TwitchInGame>();
        // Waits for the level's own chat connection, which is separate from the title's.
        Until(() => chat.info.text == "Connected to #chan");
        Heard(v);
        return v;
    }
    TwitchInGame tig; PT_TwitchChat chat;
    /// <summary>
    /// Repeats hi until any message is heard, proving the game's chat reads the channel.
    /// </summary>
    void Heard(Viewer v) { Until(() => { Say(v, "hi"); return heard.Count > 0; }); }
    /// <summary>
    /// True only when all five panel controls are interactable.
    /// </summary>
    static bool Usable(twitchIntegrate t) { return t.channel.interactable && t.auth.interactable && t.connect.interactable && t.fivetoTen.interactable && t.tentoFifteen.interactable; }

    [Fact] // setup on the title
    public void Setup()
    {
        // Presets a connected state with 600 s, so the panel opens on with 10-15 min chosen.
        twitchIntegrate t = Title(() =>
        {
            StaticDataManager.Ins.twitchConnected = true; StaticDataManager.Ins.twitchTimerValue = 600;
            DataManager.Ins.twitchauth = "tok"; DataManager.Ins.twitchchannel = "old";
        });
        Assert.True(t.onorOff.isOn && Usable(t) && t.tentoFifteen.isOn && !t.fivetoTen.isOn);
        // Picking 5-10 min twice keeps it on; each pick leaves exactly one option on and sets 300
        // or 600.
        foreach ((string name, float value) in new[] { ("5-10 min", 300f), ("5-10 min", 300f), ("10-15 min", 600f), ("5-10 min", 300f) })
        {
            Program.Enter(name);
            Assert.Equal((value == 300, value == 600, value), (t.fivetoTen.isOn, t.tentoFifteen.isOn, StaticDataManager.Ins.twitchTimerValue));
        }
        DataManager.Ins.connected = true;
        // The first Twitch On toggles integration off, greying the panel and clearing both
        // connected flags.
        Program.Enter("Twitch On");
        Assert.False(Usable(t) || t.tentoFifteen.isOn || t.fivetoTen.isOn || DataManager.Ins.twitchintOn || DataManager.Ins.connected || StaticDataManager.Ins.twitchConnected);
        // Turning it on again defaults to 5-10 min at 300 s and refills the fields with the stored
        // auth and channel.
        Program.Enter("Twitch On");
        Assert.True(Usable(t) && t.fivetoTen.isOn && !t.tentoFifteen.isOn && DataManager.Ins.twitchintOn && StaticDataManager.Ins.twitchConnected);
        Assert.Equal((300, "tok", "old"), (StaticDataManager.Ins.twitchTimerValue, t.auth.text, t.channel.text));
        t.channel.text = "Chan"; t.auth.text = "tok2";
        Click("Connect");
        // The channel text fills both twitchname and twitchchannel.
        Assert.Equal(("Chan", "Chan", "tok2"), (DataManager.Ins.twitchname, DataManager.Ins.twitchchannel, DataManager.Ins.twitchauth));
        // The same values are read back from the encrypted twitch save.
        QuickSaveReader r = QuickSaveReader.Create("twitch", new QuickSaveSettings { SecurityMode = SecurityMode.Aes, Password = "<SAVE_PASSWORD>" });
        Assert.Equal(("tok2", "Chan", "Chan", true), (r.Read<string>("twitchauth"), r.Read<string>("twitchchannel"), r.Read<string>("twitchname"), r.Read<bool>("twitchinton")));
        // Connecting shows the channel lower-cased.
        Assert.True(chat.enabled && chat.info.text == "Connecting to #chan...");
        // Back clears the status and switches the integration off.
        Click("Back");
        Assert.Null(chat.info.text);
        Assert.False(t.gameObject.activeSelf || t.onorOff.isOn || Usable(t) || DataManager.Ins.twitchintOn || StaticDataManager.Ins.twitchConnected);
        Clean();
    }

    [Fact] // connection, a refused one, and the title reading the settings back
    public void Connection()
    {
        Viewer v = SetUp();
        Until(() => DataManager.Ins.connected);
        Assert.Equal("Connected to #chan", chat.info.text);
        Until(() => SteamUserStats.GetAchievement("TS_INTERFACE", out bool a) && a);
        Heard(v);
        // With the server stopped, a second Connect fails and clears connected.
        server.Stop();
        Click("Connect");
        Until(() => chat.info.text.StartsWith("Could not connect"));
        Assert.False(DataManager.Ins.connected);
        // Clears the values in memory so reloading the title must read them back from the save.
        DataManager.Ins.twitchauth = DataManager.Ins.twitchchannel = DataManager.Ins.twitchname = null; DataManager.Ins.twitchintOn = false;
        Host.Load("title"); Host.Step();
        Assert.Equal(("tok", "Chan", "Chan", true), (DataManager.Ins.twitchauth, DataManager.Ins.twitchchannel, DataManager.Ins.twitchname, DataManager.Ins.twitchintOn));
        Clean();
    }

    [Fact] // chat commands on the sample grid
    public void Commands()
    {
        PT_SampleCommand cmd = null; PT_SampleGameplay g = null;
        Boot("grid", 8, () =>
        {
            chat = Point(Add<PT_TwitchChat>("Chat"));
            chat.info = Add<Text>("Status");
            cmd = chat.gameObject.AddComponent<PT_SampleCommand>();
            string[] names = { "me.help", "me.join", "me.move.right", "me.move.up" };
            // Math.Min maps help to action 0, join to 1 and both moves to 2.
            for (int i = 0; i < 4; i++) cmd.chatCommands.Add(new ChatCommand { command = names[i], commandAction = (CommandAction)Math.Min(i, 2) });
            g = Add<PT_SampleGameplay>("Grid");
            // A 2 by 2 grid: tile i sits at (i % 2, 0, i / 2), so tile 0 is (0,0,0), tile 1
            // (1,0,0) and tile 2 (0,0,1).
            g.gridWidth = 2; g.playerSpeed = 1; g.occupiedColor = Color.red; g.unoccupiedColor = Color.white;
            g.gridItems = new PT_GridItem[4];
            for (int i = 0; i < 4; i++)
            {
                g.gridItems[i] = Add<PT_GridItem>("Tile" + i);
                g.gridItems[i].transform.position = new Vector3(i % 2, 0, i / 2);
                Add<MeshRenderer>("Mesh", g.gridItems[i].gameObject);
            }
            GameObject p = Host.Prefab("Player");
            Add<Text>("Name", p); Add<Image>("Picture", p);
            g.playerPrefab = p.AddComponent<PT_GridPlayer>();
        });
        Host.Step();
        DataManager.Ins.twitchname = DataManager.Ins.twitchchannel = "chan";
        chat.ManualCheck();
        Viewer a = Join("a"), b = Join("b");
        Heard(a);
        // a joins twice but only one player is made per viewer; after b's joins, including the
        // differently cased one, there are still two.
        Say(a, "me.join", "me.join", "me.help");
        Until(() => Got(a, ":@a Request - me.help, me.join, me.move.(direction)"));
        Say(b, "me.join", "Me.join");
        Until(() => heard.Contains("b:Me.join"));
        PT_GridPlayer[] players = Object.FindObjectsOfType<PT_GridPlayer>();
        Assert.Equal(2, players.Length);
        PT_GridPlayer pa = Array.Find(players, p => p.user.chatName == "a");
        Assert.Equal(("a", g.gridItems[0]), (pa.usernameText.text, pa.curTile));
        // b stands on tile 1, so a's move right is refused and up takes a from tile 0 to tile 2.
        Say(a, "me.move.right", "me.move.up");
        Until(() => heard.Contains("a:me.move.up"));
        Assert.True(pa.curTile == g.gridItems[2] && g.gridItems[2].occupied && !g.gridItems[0].occupied);
        Assert.Equal((Color.red, Color.white), (g.gridItems[2].GetComponentInChildren<MeshRenderer>().material.color, g.gridItems[0].GetComponentInChildren<MeshRenderer>().material.color));
        Host.Run(0.5f, 0.1f);
        // At playerSpeed 1 the player is about halfway along the 1-unit move after 0.5 s.
        Assert.InRange(pa.transform.position.z, 0.4f, 0.7f);
        Host.Run(1, 0.1f);
        Assert.Equal(g.gridItems[2].transform.position, pa.transform.position);
        // With the command component disabled, b's move is heard but b stays on tile 1.
        cmd.enabled = false;
        Say(b, "me.move.up");
        Until(() => heard.Contains("b:me.move.up"));
        Assert.Equal(g.gridItems[1], Array.Find(players, p => p.user.chatName == "b").curTile);
        Clean();
    }

    [Fact] // a poll after the interval chosen on the title, its vote rules, the next poll, a death announced
    public void Polls()
    {
        Viewer a = Level(), b = Join("b"), c = Join("c"), d = Join("d");
        // With 300 s chosen no poll exists at 301 s; the next one-second frame starts it, and the
        // seed makes it question 2.
        Host.Run(299, 1); Seed(1, 14, 2); Host.Run(2, 1);
        Assert.Null(chat.poll1);
        Host.Step(1);
        float start = Time.time;
        Assert.Equal(("!drain", "!charge", true), (chat.poll1, chat.poll2, chat.acceptChat));
        Until(() => Got(a, ":The Subject - Poll starting!") && Got(a, "drained to 2 minutes or fully charged? - !drain or !charge"));
        // Only a's first vote counts, b's unknown command is ignored, so drain gets 1 and charge
        // 2.
        Say(a, "!drain", "!charge"); Say(b, "!no", "!charge"); Say(c, "!charge");
        Until(() => heard.Contains("a:!charge") && heard.Contains("b:!charge") && heard.Contains("c:!charge"));
        Assert.Equal((1, 2), (tig.choice1, tig.choice2));
        Host.Run(30, 1);
        Assert.False(chat.acceptChat);
        // After 30 s the poll no longer accepts chat, so d's vote is ignored.
        Say(d, "!drain");
        Until(() => heard.Contains("d:!drain"));
        Host.Step(1);
        Until(() => Got(a, ":The poll is closed!") && Got(a, "re-calibrated to full time! With 2votes."));
        // Charge wins, restoring the timer to full, and the poll's counts and entries are reset.
        Assert.True(PlayerBehavior.Ins.timerValue > 599);
        Assert.Equal((0, 0, 0, null), (tig.choice1, tig.choice2, chat.entered.Count, chat.poll1));
        while (!chat.acceptChat) Host.Step(1);
        // The next poll opens between 299.5 and 600.5 s after the first.
        Assert.InRange(Time.time - start, 299.5f, 600.5f);
        while (!DataManager.Ins.dying) Host.Step(1);
        Until(() => Got(a, ":The Subject has died."));
        // After the death announcement, 7 s later the main menu is loaded and the channel is kept.
        Host.Run(7, 1);
        Assert.Equal("Chan", DataManager.Ins.twitchchannel);
        Assert.NotNull(Object.FindObjectOfType<MainMenuNav>());
        Clean();
    }

    [Fact] // rules: questions needing the flashlight, the creature or an unearned achievement fall back; no votes is a tie
    public void PollFallbacks()
    {
        Viewer v = Level(10000);
        // Marking the achievement as earned makes question 11 fall back.
        DataManager.Ins._ivoted = true;
        foreach ((int n, string q) in new[] { (1, "navigation helper"), (3, "ability to look"), (5, "startle"), (7, "startle"), (8, "ability to look"), (9, "navigation helper"), (11, "vision or hearing") })
        {
            // Casual play and the creature are on only for questions 8, 9 and 11; each pair gives
            // the seeded question and a phrase from the question actually asked.
            DataManager.Ins.casualPlay = DataManager.Ins.monsterOut = n > 7;
            lock (v.got) v.got.Clear();
            Seed(1, 14, n); tig.StartCoroutine("Poll"); Host.Run(33, 1);
            Until(() => Got(v, q) && Got(v, ":The vote is a tie! The Subject is safe..."));
        }
        Clean();
    }

    [Theory] // each poll type's two outcomes (second command first), then what lasts wears off; hearing also before the creature is out
    [InlineData(1, "power will be set to 10%!", "color will change to red")]
    [InlineData(2, "to full time!", "to 2 minutes!")]
    [InlineData(3, "will not be charged!", "will be charged!")]
    [InlineData(4, "speed decreased!", "Speed increased!")]
    [InlineData(5, "not be told the subject's current location!", "knows the subject's current location!")]
    [InlineData(6, "hearing will be compromised.", "vision will be compromised.")]
    [InlineData(6, "hearing will be compromised.", "vision will be compromised.", false)]
    [InlineData(7, "Nothing will change.", "now silent.")]
    [InlineData(8, "now slower.", "now faster.")]
    [InlineData(9, "stay hidden.", "Revealing the monster.")]
    [InlineData(10, "Nothing will happen.", "A random event will happen.")]
    [InlineData(11, "Not achieved.", "Achievement granted!")]
    [InlineData(12, "will not be launched.", "Launching Nav helper!")]
    [InlineData(13, "remain the same.", "now be inverted!")]
    public void PollOutcomes(int type, string second, string first, bool creatureOut = true)
    {
        Viewer v = Level(10000);
        DataManager d = DataManager.Ins; PlayerBehavior p = PlayerBehavior.Ins; MFPP.Player mp = p.GetComponent<MFPP.Player>();
        // A flashlight with 300 power exists for every type, so flashlight questions do not fall
        // back.
        d._hasFlashLight = true; d.flashlightPower = 300;
        p.transform.eulerAngles = new Vector3(0, 90, 0);
        // For types 5 to 9 the creature is out but placed far away, so it does not reach the
        // player.
        if (type >= 5 && type <= 9 && creatureOut) { d.monsterOut = true; MainLevel.creature.transform.position = new Vector3(0, -100, 2000); MainLevel.creature.SetActive(true); }
        MonsterChase m = MainLevel.creature.GetComponent<MonsterChase>();
        AudioSource src = AudioManager.Ins.audioSources[2];
        Light l = p.flashLight.GetComponent<Light>(); MFPP.Player.ControlSettings c = mp.Controls;
        StaticDataManager.Ins.mSense = c.MouseSensitivityX = c.MouseSensitivityY = 3;
        float Yaw() => Mathf.Round(p.transform.eulerAngles.y);
        bool Vol(float x) => Array.TrueForAll(m.monsterSound, s => s.volume == x);
        bool Shows(int side) => (type, side) switch
        {
            (1, 2) => d.flashlightPower == 60, (1, 1) => l.color == new Color(0.8396226f, 0.06730492f, 0.1289003f),
            (2, 2) => p.timerValue > 580, (2, 1) => p.timerValue > 100 && p.timerValue <= 120,
            (3, 2) => d.flashlightPower == 300, (3, 1) => d.flashlightPower == 600 && d.recharges == 1 && p.canTurnOnFlashlight && l.color == new Color(0.7058824f, 0.9268966f, 1f),
            (4, 2) => mp.Movement.Speed == 2, (4, 1) => mp.Movement.Speed == 8, (4, 0) => mp.Movement.Speed == 5,
            (5, 2) => m.goal != p.transform && m.speed == 3.5f, (5, 1) => m.goal == p.transform && m.speed == 5, (5, 0) => m.goal == m.oldNode && m.speed == 3.5f,
            (6, 2) => Vol(0.2f) && src.isPlaying && src.loop && src.clip.name == "16/6", (6, 1) => Camera.main.fieldOfView == 130, (6, 0) => Camera.main.fieldOfView == 60 && Vol(1),
            (7, 2) => Vol(1), (7, 1) => Vol(0), (7, 0) => Vol(1),
            (8, 2) => m.speed == 2, (8, 1) => m.speed == 6, (8, 0) => m.speed == 3.5f,
            (9, 2) => !m.pill.activeSelf, (9, 1) => m.pill.activeSelf && m.monsterShown, (9, 0) => !m.pill.activeSelf,
            (10, 2) => Yaw() == 90 && !mp.pauseChar, (10, 1) => Yaw() == 270 && mp.pauseChar && CamManager.Ins.jumpturn, (10, 0) => Yaw() == 270 && !mp.pauseChar && !CamManager.Ins.jumpturn,
            (11, 2) => !d._ivoted, (11, 1) => d._ivoted,
            (12, 2) => !p.navHelper.activeSelf, (12, 1) => p.navHelper.activeSelf, (12, 0) => !p.navHelper.activeSelf,
            (13, 2) => c.MouseSensitivityX == 3, (13, 1) => c.MouseSensitivityX == -3 && c.MouseSensitivityY == -3, (13, 0) => c.MouseSensitivityX == 3 && c.MouseSensitivityY == 3,
            _ => true
        };
        foreach ((int side, string answer) in new[] { (2, second), (1, first) })
        {
            // Each round seeds the question, starts Poll, votes once for one side, and closes it
            // 30 s later; the second command is voted first.
            Seed(1, 14, type); tig.StartCoroutine("Poll"); Host.Run(2, 1);
            Say(v, side == 1 ? chat.poll1 : chat.poll2);
            Until(() => chat.entered.Count == 1);
            Host.Run(30, 1);
            if (type == 10) Seed(15, 60, 15);
            Host.Step(1);
            Until(() => Got(v, answer + " With 1votes."));
            // Effects are checked 14.5 s after the result, then 50 s pass before the next round.
            Host.Run(14.5f, 0.5f);
            if (type == 10) { Seed(1, 8, 3); Host.Step(0.5f); }
            Assert.True(Shows(side), "side " + side);
            Host.Run(50, 10);
        }
        // Types 4 and up, except 11, must wear off within 301 s, for example speed returning to 5.
        if (type >= 4 && type != 11)
        {
            Host.Run(301, 1);
            Assert.True(Shows(0), "worn off");
        }
        Clean();
    }
}
