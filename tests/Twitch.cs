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

public class Twitch : GameTest
{
    class Viewer { public TcpClient tcp; public StreamWriter w; public List<string> got = new List<string>(); }
    readonly ChatServer server = new ChatServer(0);
    readonly List<Viewer> viewers = new List<Viewer>();
    readonly List<string> heard = new List<string>();
    readonly PT_TwitchChat.OnMessage onMessage;
    public Twitch() { server.Start(); onMessage = (u, m) => heard.Add(u.chatName + ":" + m); PT_TwitchChat.ON_MESSAGE += onMessage; }
    public override void Dispose() { PT_TwitchChat.ON_MESSAGE -= onMessage; foreach (Viewer v in viewers) v.tcp.Close(); server.Stop(); base.Dispose(); }
    static void Until(Func<bool> done) { DateTime end = DateTime.Now.AddSeconds(5); while (!done()) { Assert.True(DateTime.Now < end, "timed out"); Host.Step(); Thread.Sleep(5); } }
    static void Click(string name) { GameObject.Find(name).GetComponent<Button>().onClick.Invoke(); }
    static bool Got(Viewer v, string s) { lock (v.got) return v.got.Exists(l => l.EndsWith(s)); }
    static void Say(Viewer v, params string[] texts) { foreach (string t in texts) v.w.WriteLine("PRIVMSG #chan :" + t); }
    Viewer Join(string nick)
    {
        Viewer v = new Viewer { tcp = new TcpClient("127.0.0.1", server.Port) };
        viewers.Add(v);
        NetworkStream s = v.tcp.GetStream();
        StreamReader r = new StreamReader(s);
        new Thread(() => { try { string l; while ((l = r.ReadLine()) != null) lock (v.got) v.got.Add(l); } catch (Exception) { } }) { IsBackground = true }.Start();
        v.w = new StreamWriter(s) { NewLine = "\r\n", AutoFlush = true };
        v.w.WriteLine("PASS oauth:v\r\nNICK " + nick + "\r\nJOIN #chan");
        Until(() => Got(v, "End of /NAMES list"));
        return v;
    }
    PT_TwitchChat Point(PT_TwitchChat chat) { chat.host = "127.0.0.1"; chat.port = server.Port; return chat; }
    // The title with its Twitch panel opened.
    twitchIntegrate Title(Action before = null)
    {
        Host.Load("logo"); Host.Step(); Host.Load("title"); Host.Step();
        before?.Invoke();
        Click("Twitch"); Host.Step();
        twitchIntegrate t = UnityEngine.Object.FindObjectOfType<twitchIntegrate>();
        Point(t.twitchStarter.GetComponent<PT_TwitchChat>());
        return t;
    }
    static bool Usable(twitchIntegrate t) { return t.channel.interactable && t.auth.interactable && t.connect.interactable && t.fivetoTen.interactable && t.tentoFifteen.interactable; }

    [Fact] // job 1: setup on the title
    public void Setup()
    {
        twitchIntegrate t = Title(() =>
        {
            StaticDataManager.Ins.twitchConnected = true; StaticDataManager.Ins.twitchTimerValue = 600;
            DataManager.Ins.twitchauth = "tok"; DataManager.Ins.twitchchannel = "old";
        });
        Assert.True(t.onorOff.isOn && Usable(t) && t.tentoFifteen.isOn && !t.fivetoTen.isOn);
        DataManager.Ins.connected = true;
        t.onorOff.isOn = false;
        Assert.False(Usable(t) || t.tentoFifteen.isOn || DataManager.Ins.twitchintOn || DataManager.Ins.connected || StaticDataManager.Ins.twitchConnected);
        t.TimingFive(); Assert.Equal(300, StaticDataManager.Ins.twitchTimerValue);
        t.onorOff.isOn = true;
        Assert.True(Usable(t) && t.fivetoTen.isOn && !t.tentoFifteen.isOn && DataManager.Ins.twitchintOn && StaticDataManager.Ins.twitchConnected);
        Assert.Equal(("tok", "old"), (t.auth.text, t.channel.text));
        t.TimingTen(); Assert.Equal(600, StaticDataManager.Ins.twitchTimerValue);
        t.channel.text = "Chan"; t.auth.text = "tok2";
        Click("Connect");
        Assert.Equal(("Chan", "Chan", "tok2"), (DataManager.Ins.twitchname, DataManager.Ins.twitchchannel, DataManager.Ins.twitchauth));
        QuickSaveReader r = QuickSaveReader.Create("twitch", new QuickSaveSettings { SecurityMode = SecurityMode.Aes, Password = "<SAVE_PASSWORD>" });
        Assert.Equal(("tok2", "Chan", "Chan", true), (r.Read<string>("twitchauth"), r.Read<string>("twitchchannel"), r.Read<string>("twitchname"), r.Read<bool>("twitchinton")));
        PT_TwitchChat chat = t.twitchStarter.GetComponent<PT_TwitchChat>();
        Assert.True(chat.enabled);
        Assert.StartsWith("Connecting to #chan", chat.info.text);
        Click("Back");
        Assert.Null(chat.info.text);
        Assert.False(t.gameObject.activeSelf || t.onorOff.isOn || Usable(t) || DataManager.Ins.twitchintOn || StaticDataManager.Ins.twitchConnected);
        Clean();
    }

    [Fact] // job 2: connection, a refused one, and the title reading the settings back
    public void Connection()
    {
        twitchIntegrate t = Title();
        t.onorOff.isOn = true; t.channel.text = "Chan"; t.auth.text = "tok";
        Viewer v = Join("viewer");
        Click("Connect");
        PT_TwitchChat chat = t.twitchStarter.GetComponent<PT_TwitchChat>();
        Until(() => DataManager.Ins.connected);
        Assert.Equal("Connected to #chan", chat.info.text);
        Until(() => SteamUserStats.GetAchievement("TS_INTERFACE", out bool a) && a);
        Say(v, "hello");
        Until(() => heard.Contains("viewer:hello"));
        server.Stop();
        Click("Connect");
        Until(() => chat.info.text.StartsWith("Could not connect"));
        Assert.False(DataManager.Ins.connected);
        DataManager.Ins.twitchauth = DataManager.Ins.twitchchannel = DataManager.Ins.twitchname = null;
        DataManager.Ins.twitchintOn = false;
        Host.Load("title"); Host.Step();
        Assert.Equal(("tok", "Chan", "Chan", true), (DataManager.Ins.twitchauth, DataManager.Ins.twitchchannel, DataManager.Ins.twitchname, DataManager.Ins.twitchintOn));
        Clean();
    }

    [Fact] // job 4: chat commands on the sample grid
    public void Commands()
    {
        PT_SampleCommand cmd = null; PT_SampleGameplay g = null; PT_TwitchChat chat = null;
        Boot("grid", 8, () =>
        {
            chat = Point(Scenes.Add<PT_TwitchChat>("Chat"));
            chat.info = Scenes.Add<Text>("Status");
            cmd = chat.gameObject.AddComponent<PT_SampleCommand>();
            foreach ((string c, CommandAction a) in new[] { ("me.help", CommandAction.Help), ("me.join", CommandAction.Join), ("me.move.right", CommandAction.Move), ("me.move.up", CommandAction.Move) })
                cmd.chatCommands.Add(new ChatCommand { command = c, commandAction = a });
            g = Scenes.Add<PT_SampleGameplay>("Grid");
            g.gridWidth = 2; g.playerSpeed = 1; g.occupiedColor = Color.red; g.unoccupiedColor = Color.white;
            g.gridItems = new PT_GridItem[4];
            for (int i = 0; i < 4; i++)
            {
                g.gridItems[i] = Scenes.Add<PT_GridItem>("Tile" + i);
                g.gridItems[i].transform.position = new Vector3(i % 2, 0, i / 2);
                Scenes.Add<MeshRenderer>("Mesh", g.gridItems[i].gameObject);
            }
            GameObject p = Host.Prefab("Player");
            Scenes.Add<Text>("Name", p); Scenes.Add<Image>("Picture", p);
            g.playerPrefab = p.AddComponent<PT_GridPlayer>();
        });
        Host.Step();
        DataManager.Ins.twitchname = DataManager.Ins.twitchchannel = "chan";
        chat.ManualCheck();
        Viewer a = Join("a"), b = Join("b");
        Until(() => DataManager.Ins.connected);
        Thread.Sleep(100);
        Say(a, "me.join", "me.join", "me.help");
        Until(() => Got(a, ":@a Request - me.help, me.join, me.move.(direction)"));
        Say(b, "me.join", "Me.join");
        Until(() => heard.Contains("b:Me.join"));
        PT_GridPlayer[] players = UnityEngine.Object.FindObjectsOfType<PT_GridPlayer>();
        Assert.Equal(2, players.Length);
        PT_GridPlayer pa = Array.Find(players, p => p.user.chatName == "a");
        Assert.Equal(("a", g.gridItems[0]), (pa.usernameText.text, pa.curTile));
        Say(a, "me.move.right", "me.move.up");
        Until(() => heard.Contains("a:me.move.up"));
        Assert.Equal(g.gridItems[2], pa.curTile);
        Assert.False(g.gridItems[0].occupied);
        Assert.Equal(Color.red, g.gridItems[2].GetComponentInChildren<MeshRenderer>().material.color);
        Assert.Equal(Color.white, g.gridItems[0].GetComponentInChildren<MeshRenderer>().material.color);
        Host.Run(0.5f, 0.1f);
        Assert.InRange(pa.transform.position.z, 0.4f, 0.7f);
        Host.Run(1, 0.1f);
        Assert.Equal(g.gridItems[2].transform.position, pa.transform.position);
        cmd.enabled = false;
        Say(b, "me.move.up");
        Until(() => heard.Contains("b:me.move.up"));
        Assert.Equal(g.gridItems[1], Array.Find(players, p => p.user.chatName == "b").curTile);
        Clean();
    }
}
