using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs the app in real time: the start scene, then the frames, with typed commands between them.
/// The app's data (PlayerPrefs, the saved apk) lives under STANDIN_DATA (default PlayerData); the
/// stand-in server starts here too unless STANDIN_SERVER names one.
/// </summary>
public static class Program
{
    public static void Main()
    {
        string data = Path.GetFullPath(Environment.GetEnvironmentVariable("STANDIN_DATA") ?? "PlayerData");
        Directory.CreateDirectory(data);
        if (Environment.GetEnvironmentVariable("STANDIN_SERVER") == null)
        {
            StandInServer.Start(StandInServer.DefaultPort, Path.Combine(data, "server-state.json"));
        }
        Console.WriteLine(Commands.Help);
        Scenes.Start(Path.Combine(data, "files"));
        ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                typed.Enqueue(line);
            }
            typed.Enqueue("quit");
        }) { IsBackground = true }.Start();
        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        while (true)
        {
            string command;
            while (typed.TryDequeue(out command))
            {
                if (command.Trim() == "quit")
                {
                    return;
                }
                Commands.Run(command);
            }
            double now = clock.Elapsed.TotalSeconds;
            Engine.Frame((float)(now - last));
            last = now;
            Thread.Sleep(30);
        }
    }
}
