// Stands in for the UniTwitchEngine store asset's chat component, extended with the poll fields
// the game drives (acceptChat, poll1, poll2, entered): it logs in to a Twitch chat server over
// IRC, reads the chat on a background thread and hands each line to the main thread in Update.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace UniTwitchEngine
{
    public class PT_TwitchChat : MonoBehaviour
    {
        public delegate void OnMessage(User user, string message);

        public static PT_TwitchChat instance;
        public static event OnMessage ON_MESSAGE;

        // A run or a test points these at a server on this machine.
        public string host = "irc.chat.twitch.tv";
        public int port = 6667;

        // The status line.
        public Text info;

        //Poll: while acceptChat, a viewer's first message equal to poll1 or poll2 is a vote
        public bool acceptChat;
        public string poll1;
        public string poll2;
        public List<string> entered = new List<string>();

        TcpClient client;
        StreamWriter writer;
        string channel;
        readonly object writeLock = new object();
        readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        volatile string failed;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Connects with the name, token and channel in DataManager. The connection is made on a
        /// background thread; its outcome shows in info.
        /// </summary>
        public void ManualCheck()
        {
            Close();
            string name = (DataManager.Ins.twitchname ?? "").ToLower();
            string auth = DataManager.Ins.twitchauth ?? "";
            channel = (DataManager.Ins.twitchchannel ?? "").ToLower();
            if (!auth.StartsWith("oauth:"))
            {
                auth = "oauth:" + auth;
            }
            info.text = "Connecting to #" + channel + "...";
            TcpClient c = new TcpClient();
            client = c;
            new Thread(() => Read(c, name, auth)) { IsBackground = true }.Start();
        }

        void Read(TcpClient c, string name, string auth)
        {
            try
            {
                c.Connect(host, port);
                NetworkStream stream = c.GetStream();
                lock (writeLock)
                {
                    writer = new StreamWriter(stream) { NewLine = "\r\n", AutoFlush = true };
                }
                Send(c, "PASS " + auth);
                Send(c, "NICK " + name);
                Send(c, "JOIN #" + channel);
                StreamReader reader = new StreamReader(stream);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Answered here, so the server keeps the connection even while the game stalls.
                    if (line.StartsWith("PING"))
                    {
                        Send(c, "PONG" + line.Substring(4));
                    }
                    else
                    {
                        lines.Enqueue(line);
                    }
                }
                if (client == c)
                {
                    failed = "Disconnected from the chat server.";
                }
            }
            catch (Exception e)
            {
                // A socket closed by Close() ends the thread quietly.
                if (client == c)
                {
                    failed = "Could not connect: " + e.Message;
                }
            }
        }

        void Send(TcpClient c, string line)
        {
            lock (writeLock)
            {
                if (client == c && writer != null)
                {
                    writer.WriteLine(line);
                }
            }
        }

        /// <summary>
        /// Sends the text to the channel's chat. Nothing is sent while not connected.
        /// </summary>
        public void SubmitMessage(string text)
        {
            try
            {
                Send(client, "PRIVMSG #" + channel + " :" + text);
            }
            catch (Exception e)
            {
                Debug.LogWarning("Chat message not sent: " + e.Message);
            }
        }

        void Close()
        {
            TcpClient c = client;
            lock (writeLock)
            {
                client = null;
                writer = null;
            }
            if (c != null)
            {
                c.Close();
            }
        }

        // Also called when the object is destroyed (a scene load, the host's Reset).
        private void OnDisable()
        {
            Close();
        }

        private void Update()
        {
            if (failed != null)
            {
                DataManager.Ins.connected = false;
                info.text = failed;
                failed = null;
            }
            string line;
            while (lines.TryDequeue(out line))
            {
                Handle(line);
            }
        }

        void Handle(string line)
        {
            string[] parts = line.Split(' ');
            if (parts.Length < 2)
            {
                return;
            }
            // The server's welcome.
            if (parts[1] == "001")
            {
                DataManager.Ins.connected = true;
                info.text = "Connected to #" + channel;
                SteamHandler.Ins.ChangeAchievementState(21);
            }
            // :nick!nick@nick.tmi.twitch.tv PRIVMSG #channel :text
            int start = line.IndexOf(" :");
            if (parts[1] == "PRIVMSG" && start > 0)
            {
                User user = new User { chatName = parts[0].TrimStart(':').Split('!')[0] };
                string message = line.Substring(start + 2);
                if (acceptChat && !entered.Contains(user.chatName) && (message == poll1 || message == poll2))
                {
                    entered.Add(user.chatName);
                    if (message == poll1)
                    {
                        GetComponent<TwitchInGame>().choice1++;
                    }
                    else
                    {
                        GetComponent<TwitchInGame>().choice2++;
                    }
                }
                if (ON_MESSAGE != null)
                {
                    ON_MESSAGE(user, message);
                }
            }
        }
    }
}
