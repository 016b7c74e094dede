// The host: does Unity's part for the game. It starts the game at the Splash level, runs the frames (paced
// to real time, or as fast as it can with --fast, where time moves only by the commands) and takes typed
// commands from standard input or from the files named on the command line.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityStandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        bool fast = args.Contains("--fast");
        var files = args.Where(a => !a.StartsWith("--")).ToList();
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            foreach (var f in files) foreach (var l in File.ReadLines(f)) lines.Add(l);
            if (files.Count == 0) { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); }
            lines.Add("quit");
        }) { IsBackground = true }.Start();

        var clock = Stopwatch.StartNew();
        double next = 0;
        void Frame()
        {
            if (fast) Runtime.WaitForRequests(TimeSpan.FromSeconds(5));
            else
            {
                next += Runtime.FrameTime;
                double ahead = next - clock.Elapsed.TotalSeconds;
                if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
            }
            Runtime.Frame();
        }

        var host = new Host(Frame);
        Host.Start();
        Console.Error.WriteLine(Host.Help);
        while (!host.Quit)
        {
            if (!lines.TryTake(out string line, fast ? Timeout.Infinite : 0)) { Frame(); continue; }
            Console.Out.Write(host.Execute(line));
            Console.Out.Flush();
        }
        return 0;
    }
}
