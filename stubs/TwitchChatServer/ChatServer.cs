// Stand-in for Twitch's chat server (IRC on this machine), used to try the game's Twitch integration.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>A tiny IRC server that speaks enough of Twitch's chat protocol for a client to log in, join and chat.</summary>
public class ChatServer
{
    static readonly Encoding Utf8 = new UTF8Encoding(false);

    class Client
    {
        public TcpClient Tcp;
        public Stream Stream;
        public readonly object WriteLock = new object();
        public readonly HashSet<string> Channels = new HashSet<string>();
        public string Nick;
        public string Pass;
    }

    readonly object gate = new object();
    readonly List<Client> clients = new List<Client>();
    readonly int requestedPort;
    TcpListener listener;

    public ChatServer(int port) { requestedPort = port; }

    /// <summary>The port actually bound (valid after Start).</summary>
    public int Port { get; private set; }

    public void Start()
    {
        lock (gate)
        {
            if (listener != null) return;
            listener = new TcpListener(IPAddress.Loopback, requestedPort);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            TcpListener l = listener;
            new Thread(() => AcceptLoop(l)) { IsBackground = true, Name = "ChatServer accept" }.Start();
        }
    }

    public void Stop()
    {
        List<Client> all;
        lock (gate)
        {
            if (listener != null) { listener.Stop(); listener = null; }
            all = new List<Client>(clients);
            clients.Clear();
        }
        foreach (Client c in all) Close(c);
    }

    void AcceptLoop(TcpListener l)
    {
        while (true)
        {
            TcpClient tcp;
            try { tcp = l.AcceptTcpClient(); }
            catch (Exception) { return; } // listener stopped
            Client c = new Client { Tcp = tcp, Stream = tcp.GetStream() };
            lock (gate)
            {
                if (listener != l) { tcp.Close(); return; }
                clients.Add(c);
            }
            new Thread(() => Serve(c)) { IsBackground = true, Name = "ChatServer client" }.Start();
        }
    }

    void Serve(Client c)
    {
        try
        {
            StreamReader reader = new StreamReader(c.Stream, Utf8, false);
            string line;
            while ((line = reader.ReadLine()) != null) Handle(c, line.TrimEnd('\r'));
        }
        catch (Exception) { } // disconnected
        finally
        {
            lock (gate) clients.Remove(c);
            Close(c);
        }
    }

    void Handle(Client c, string line)
    {
        if (line.StartsWith("@"))
        {
            int sp = line.IndexOf(' ');
            line = sp < 0 ? "" : line.Substring(sp + 1);
        }
        line = line.TrimStart(' ');
        if (line.Length == 0) return;
        int space = line.IndexOf(' ');
        string command = (space < 0 ? line : line.Substring(0, space)).ToUpperInvariant();
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        string nick = c.Nick ?? "*";
        string prefix = ":" + nick + "!" + nick + "@" + nick + ".tmi.twitch.tv";

        switch (command)
        {
            case "PASS":
                // The password is only stored and never checked, so any PASS, or none at all, logs
                // in. Twitch instead answers a bad token with a login-failed notice and drops the
                // connection.
                c.Pass = rest;
                break;
            case "NICK":
                nick = rest.TrimStart(':').ToLowerInvariant();
                if (nick.Length == 0) return;
                c.Nick = nick;
                Send(c,
                    ":tmi.twitch.tv 001 " + nick + " :Welcome, GLHF!",
                    ":tmi.twitch.tv 002 " + nick + " :Your host is tmi.twitch.tv",
                    ":tmi.twitch.tv 003 " + nick + " :This server is rather new",
                    ":tmi.twitch.tv 004 " + nick + " :-",
                    ":tmi.twitch.tv 375 " + nick + " :-",
                    ":tmi.twitch.tv 372 " + nick + " :You are in a maze of twisty passages, all alike.",
                    ":tmi.twitch.tv 376 " + nick + " :>");
                Console.WriteLine("login: " + nick);
                break;
            case "CAP":
                if (rest.StartsWith("REQ", StringComparison.OrdinalIgnoreCase))
                {
                    int colon = rest.IndexOf(':');
                    string caps = colon < 0 ? rest.Substring(3).Trim() : rest.Substring(colon + 1);
                    // Every requested capability is acknowledged, but none of them takes effect:
                    // relayed messages never carry tags. Twitch, by contrast, refuses capabilities
                    // it does not know, and once twitch.tv/tags is granted it starts each relayed
                    // message with a tag block.
                    Send(c, ":tmi.twitch.tv CAP * ACK :" + caps);
                }
                break;
            case "JOIN":
                foreach (string name in SplitChannels(rest))
                {
                    lock (gate) c.Channels.Add(name);
                    Send(c,
                        prefix + " JOIN " + name,
                        ":" + nick + ".tmi.twitch.tv 353 " + nick + " = " + name + " :" + nick,
                        ":" + nick + ".tmi.twitch.tv 366 " + nick + " " + name + " :End of /NAMES list");
                    Console.WriteLine("join: " + nick + " " + name);
                }
                break;
            case "PART":
                foreach (string name in SplitChannels(rest))
                    lock (gate) c.Channels.Remove(name);
                break;
            case "PING":
                Send(c, "PONG " + (rest.Length == 0 ? ":tmi.twitch.tv" : rest));
                break;
            case "PRIVMSG":
                {
                    int sep = rest.IndexOf(" :");
                    if (sep < 0) return;
                    string channel = rest.Substring(0, sep).Trim().ToLowerInvariant();
                    string text = rest.Substring(sep + 2);
                    string relay = prefix + " PRIVMSG " + channel + " :" + text;
                    List<Client> targets = new List<Client>();
                    lock (gate)
                        foreach (Client other in clients)
                            if (other != c && other.Channels.Contains(channel)) targets.Add(other);
                    foreach (Client other in targets) Send(other, relay);
                    Console.WriteLine("relay: " + nick + " " + channel + " -> " + targets.Count + " client(s): " + text);
                    break;
                }
        }
    }

    static IEnumerable<string> SplitChannels(string rest)
    {
        int sp = rest.IndexOf(' ');
        if (sp >= 0) rest = rest.Substring(0, sp);
        foreach (string part in rest.Split(','))
        {
            string name = part.Trim().ToLowerInvariant();
            if (name.Length > 0) yield return name;
        }
    }

    static void Send(Client c, params string[] lines)
    {
        StringBuilder sb = new StringBuilder();
        foreach (string l in lines) sb.Append(l).Append("\r\n");
        byte[] bytes = Utf8.GetBytes(sb.ToString());
        try { lock (c.WriteLock) c.Stream.Write(bytes, 0, bytes.Length); }
        catch (Exception) { } // the reader thread notices and cleans up
    }

    static void Close(Client c)
    {
        try { c.Tcp.Close(); } catch (Exception) { }
    }
}
