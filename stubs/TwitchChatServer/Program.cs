// Stand-in for Twitch's chat server (IRC on this machine), used to try the game's Twitch integration.
using System;
using System.Threading;

static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 6667;
        ChatServer server = new ChatServer(port);
        server.Start();
        Console.WriteLine("Twitch chat stand-in listening on 127.0.0.1:" + server.Port);

        ManualResetEvent quit = new ManualResetEvent(false);
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };
        quit.WaitOne(); // stdin is not read, so a closed stdin does not end the server
        server.Stop();
    }
}
