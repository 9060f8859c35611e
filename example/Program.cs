using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part, and no more: loads "logo" and runs frames at 60 per second in real time until
/// Application.Quit() or the end of standard input. Each line read is that frame's typed text; a line
/// that is exactly the name of an interactable button in the scene clicks it instead. Prints what
/// the player would see change: scene loads, texts, panels shown or hidden, buttons switched on or
/// off (the Debug log goes to the console too).
/// </summary>
public static class Program
{
    static readonly Dictionary<object, string> shown = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
    static string scene;

    public static void Main()
    {
        string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        Host.DataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(home, ".local", "share", "game");
        Directory.CreateDirectory(Host.DataPath);
        ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        bool ended = false;
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;) lines.Enqueue(line);
            ended = true;
        }) { IsBackground = true }.Start();

        Scenes.Register();
        Host.Load("logo");
        Report();
        Stopwatch clock = Stopwatch.StartNew();
        for (long frame = 1; !Host.QuitRequested && !(ended && lines.IsEmpty); frame++)
        {
            if (lines.TryDequeue(out string typed)) Enter(typed);
            Host.Step(1f / 60f);
            Report();
            long wait = frame * 1000 / 60 - clock.ElapsedMilliseconds;
            if (wait > 0) Thread.Sleep((int)wait);
        }
    }

    static void Enter(string line)
    {
        foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
            if (b.name == line && b.interactable)
            {
                Console.WriteLine("[click] " + line);
                b.onClick.Invoke();
                return;
            }
        Host.Type(line);
        Host.Press(KeyCode.Return);
        foreach (char c in line.ToLowerInvariant())
        {
            if (c >= 'a' && c <= 'z') Host.Press(KeyCode.A + (c - 'a'));
            else if (c >= '0' && c <= '9') Host.Press(KeyCode.Alpha0 + (c - '0'));
            else if (c == ' ') Host.Press(KeyCode.Space);
        }
    }

    static void Report()
    {
        if (SceneManager.GetActiveScene().name != scene)
        {
            scene = SceneManager.GetActiveScene().name;
            shown.Clear();
            Console.WriteLine("[scene] " + scene);
        }
        foreach (GameObject go in Host.Live())
        {
            Watch(go, go.activeSelf ? "shown" : "hidden", false);
            if (!go.activeInHierarchy) continue;
            foreach (Text t in go.GetComponents<Text>()) Watch(t, "text " + t.text, !string.IsNullOrEmpty(t.text));
            foreach (Selectable s in go.GetComponents<Selectable>()) Watch(s, s.interactable ? "on" : "off", !s.interactable);
        }
    }

    static void Watch(UnityEngine.Object o, string state, bool printFirst)
    {
        bool known = shown.TryGetValue(o, out string before);
        shown[o] = state;
        if (known ? before != state : printFirst) Console.WriteLine("[" + state.Split(' ')[0] + "] " + o.name + (state.StartsWith("text ") ? ": " + state.Substring(5) : ""));
    }
}
