using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStandIn;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh start of the game in this process, as the host starts it, with time moving only by the commands.
/// Requests go to the stand-in servers when a test starts them, else to a closed port on this machine.</summary>
public sealed class Game
{
    public readonly Host Host;
    public readonly List<string> Log = new List<string>();
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "billiards-test-" + Guid.NewGuid().ToString("N"));

    static System.Net.HttpListener servers;
    public string Redirect { get; private set; }

    /// <summary>Starts the game; with servers, the stand-in servers run on a free loopback port with their data in
    /// Folder/servers, and the game's requests go to them.</summary>
    public Game(bool withServers = false, Action<Game> beforeStart = null, string folder = null, bool realTime = false)
    {
        Folder = folder ?? Folder;
        Directory.CreateDirectory(Folder);
        servers?.Stop();
        servers = null;
        string redirect = "http://127.0.0.1:9";
        if (withServers)
        {
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            servers = Servers.Start(port, Path.Combine(Folder, "servers"));
            redirect = "http://127.0.0.1:" + port;
        }
        Redirect = redirect;
        Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", Folder);
        Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", redirect);
        Environment.SetEnvironmentVariable("HOME", Folder);
        Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Folder);
        Restart();
        beforeStart?.Invoke(this);
        var clock = System.Diagnostics.Stopwatch.StartNew();
        double next = 0;
        Host = new Host(() =>
        {
            if (!realTime) Runtime.WaitForRequests(TimeSpan.FromSeconds(5));
            else if ((next += Runtime.FrameTime) > clock.Elapsed.TotalSeconds) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(next - clock.Elapsed.TotalSeconds));
            Runtime.Frame();
        });
        Host.Start();
    }

    static List<(FieldInfo field, object value)> initial;

    static object Copy(object v) => v is Array a ? a.Clone() : v;

    /// <summary>Puts the game's static state back as it was when the classes were first loaded, and forgets the scene,
    /// as a new process of the player would.</summary>
    public void Restart()
    {
        initial ??= typeof(GUINavegation).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle); return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic); })
            .Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, Copy(f.GetValue(null)))).ToList();
        foreach (var (field, value) in initial) field.SetValue(null, Copy(value));
        Runtime.Reset();
        PlayerPrefs.Reload();
        Runtime.Log = s => { lock (Log) Log.Add(s); };
    }

    public string Run(params string[] lines) => string.Concat(lines.Select(Host.Execute));

    /// <summary>Runs frames until the level is loaded (at most the given seconds of game time).</summary>
    public void WaitForLevel(string level, float seconds = 30)
    {
        for (float t = 0; t < seconds && Application.loadedLevelName != level; t += 0.1f) Host.Execute("wait 0.1");
        Xunit.Assert.Equal(level, Application.loadedLevelName);
    }

    public IEnumerable<string> Exceptions => Log.Where(l => l.StartsWith("[exception]"));

    /// <summary>Waits for the first game's level, then opens a screen (Settings, Instructions, About) with the navigation bar.</summary>
    public Game Open(string screen)
    {
        WaitForLevel("Game_9Ball");
        Run("wait 0.1", Screens.Click(screen, "button"), "wait 0.5");
        Xunit.Assert.Equal(screen, Application.loadedLevelName);
        return this;
    }

    /// <summary>Starts the game and loads a game's level as the Settings screen's choices start it: the mode, the
    /// computer player, and the seed of UnityEngine.Random, when one is given, set before the level loads.</summary>
    public static Game Level(string level, int mode, bool computer, int seed = 0)
    {
        var game = new Game();
        game.WaitForLevel("Game_9Ball");
        GUISettingss.selectionGame = Array.IndexOf(GUISettingss.GameScene, level);
        GUISettingss.selectionMode = mode;
        GUISettingss.computer = computer;
        if (seed != 0) UnityEngine.Random.seed = seed;
        Application.LoadLevel(level);
        game.WaitForLevel(level);
        return game;
    }

    public static GameObject Find(string name) => GameObject.Find(name);
}

public static class Table
{
    /// <summary>Screen pixels from the top left of a point in the world, as the host's commands take them.</summary>
    public static string Pixel(Vector3 world)
    {
        var s = Camera.main.WorldToScreenPoint(world);
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.#} {1:0.#}", s.x, Screen.height - s.y);
    }

    public static Transform Ball(int n) => GameObject.Find("Ball " + n).transform;

    public static void Place(int n, float x, float z)
    {
        var b = Ball(n);
        b.position = new Vector3(x, Levels.BallY, z);
        b.GetComponent<Rigidbody>().velocity = Vector3.zero;
        b.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
    }

    /// <summary>Puts every ball but the given ones in the tray, out of play.</summary>
    public static void Clear(int balls, params int[] keep)
    {
        for (int n = 1; n <= balls; n++)
            if (!keep.Contains(n)) Place(n, -20 - n, 20);
    }

    /// <summary>The commands that aim the cue ball at a point and shoot: press on it, drag away from the point, release.</summary>
    public static string[] Shoot(float towardX, float towardZ, float pull)
    {
        Vector3 cue = Ball(0).position, dir = (new Vector3(towardX, cue.y, towardZ) - cue).normalized;
        return new[] { "drag " + Pixel(cue) + " " + Pixel(cue - dir * pull) + " 0.3", "wait 8" };
    }
}

public static class Screens
{
    /// <summary>The commands that click what the last frame showed with this text (the first of that kind).</summary>
    public static string Click(string text, string kind = null)
    {
        var r = GUI.LastFrame.First(s => s.Text == text && (kind == null || s.Kind.StartsWith(kind))).ScreenRect;
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0:0} {1:0}", r.x + r.width / 2, r.y + r.height / 2);
    }
}
