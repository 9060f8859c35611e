using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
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
    static readonly Dictionary<string, string> shown = new Dictionary<string, string>();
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

    /// <summary>A button's name clicks it, a toggle's name flips it (and runs what the scene joins to
    /// choosing it), a text field's name puts the lines after it into that field; any other line is
    /// typed.</summary>
    public static void Enter(string line)
    {
        foreach (Selectable s in UnityEngine.Object.FindObjectsOfType<Selectable>())
            if (s.name == line && s.interactable)
            {
                Console.WriteLine("[click] " + line);
                if (s is Button b) b.onClick.Invoke();
                else if (s is Toggle t) t.isOn = !t.isOn;
                if (Scenes.Chosen.TryGetValue(s, out UnityAction chosen)) chosen();
                s.Select();
                return;
            }
        if (Selectable.selected is InputField field && field && field.isActiveAndEnabled && field.interactable)
        {
            field.text = line;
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
            Watch(go, "panel", go.activeSelf ? "shown" : "hidden", false);
            if (!go.activeInHierarchy) continue;
            foreach (Text t in go.GetComponents<Text>()) Watch(t, "text", t.text, !string.IsNullOrEmpty(t.text));
            foreach (Selectable s in go.GetComponents<Selectable>()) Watch(s, "button", s.interactable ? "on" : "off", !s.interactable);
            foreach (Toggle t in go.GetComponents<Toggle>()) Watch(t, "toggle", t.isOn ? "checked" : "unchecked", false);
            foreach (InputField f in go.GetComponents<InputField>()) Watch(f, "field", f.text, false);
        }
    }

    static void Watch(UnityEngine.Object o, string kind, string state, bool printFirst)
    {
        string key = kind + o.GetHashCode();
        bool known = shown.TryGetValue(key, out string before);
        shown[key] = state;
        if (known ? before != state : printFirst) Console.WriteLine("[" + kind + "] " + o.name + ": " + state);
    }
}
