using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the app as Player does, with the stand-in server in this process, runs frames of 0.1 s
/// of game time, and reads the console, which is the screen.
/// </summary>
public static class Host
{
    public static readonly StandInServer server;
    private static readonly StringWriter screen = new StringWriter();

    static Host()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Environment.SetEnvironmentVariable("STANDIN_SERVER", "http://127.0.0.1:" + port);
        server = StandInServer.Start(port, Path.Combine(NewFolder(), "server-state.json"));
        Console.SetOut(TextWriter.Synchronized(screen));
    }

    public static string Screen
    {
        get { return screen.ToString(); }
    }

    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "avatar-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>A start of the app with its data in the folder, as Player keeps it (a new device when none is given); the start scene is loaded.</summary>
    public static string Start(string folder = null)
    {
        folder = folder ?? NewFolder();
        screen.GetStringBuilder().Clear();
        Scenes.Start(Path.Combine(folder, "files"));
        Engine.Frame(0.1f);
        return folder;
    }

    /// <summary>A first start on a new device: MeetLove, then frames until the welcome line has been spoken.</summary>
    public static string Welcome()
    {
        string folder = Start();
        Commands.Run("MeetLove");
        Assert.True(RunUntil(() => Screen.Contains("SR_UI_02 hidden")), Screen);
        return folder;
    }

    /// <summary>Runs frames until the condition holds, for at most the given game time.</summary>
    public static bool RunUntil(Func<bool> done, float seconds = 30)
    {
        for (float time = 0; time < seconds && !done(); time += 0.1f)
        {
            Engine.Frame(0.1f);
        }
        return done();
    }

    /// <summary>Says the text through the recogniser and runs frames until the avatar has finished speaking; what was shown meanwhile.</summary>
    public static string Say(string text)
    {
        int from = Screen.Length;
        Commands.Run("say " + text);
        RunUntil(() => Screen.Length > from && !Scenes.baiduAI.isSaying && Screen.Substring(from).Contains("SR_UI_02 hidden"), 20);
        Engine.Frame(0.1f);
        return Screen.Substring(from);
    }

    public static string[] Requests(string path)
    {
        lock (server.requests)
        {
            return server.requests.Where(r => r.Contains(path)).ToArray();
        }
    }
}
