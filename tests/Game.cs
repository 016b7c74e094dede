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

    public Game(string redirect = "http://127.0.0.1:9", Action<Game> beforeStart = null)
    {
        Directory.CreateDirectory(Folder);
        Environment.SetEnvironmentVariable("UNITY_PREFS_DIR", Folder);
        Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", redirect);
        Environment.SetEnvironmentVariable("HOME", Folder);
        Restart();
        beforeStart?.Invoke(this);
        Host = new Host(() => { Runtime.WaitForRequests(TimeSpan.FromSeconds(5)); Runtime.Frame(); });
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

    public static GameObject Find(string name) => GameObject.Find(name);
}
