// Starts the stand-in server alone: dotnet run --project stubs/Server [port]
using System;
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : StandInServer.DefaultPort;
        StandInServer.Start(port, "server-state.json");
        Console.WriteLine("stand-in server on http://127.0.0.1:" + port);
        Thread.Sleep(Timeout.Infinite);
    }
}
