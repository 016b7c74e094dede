using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests
{
    [Fact]
    public void TheRadioPlaysTheSongsItDownloadsKeepsThemInvertedAndPlaysThemOffline()
    {
        var game = new Game(withServers: true, beforeStart: g =>
        {
            string list = Path.Combine(g.Folder, "servers", "www.audio-host.example", "audio");
            Directory.CreateDirectory(list);
            File.WriteAllText(Path.Combine(list, "billiardssongs.txt"), "First Song,Band,5\nSecond Song,Band,5\nThird Song,Band,5");
            PlayerPrefs.SetFloat("VolumeBG", 0.8f);
        });
        game.WaitForLevel("Game_9Ball");
        game.Run("wait 6");
        var played = game.Log.Where(l => l.StartsWith("[audio] Radio:")).ToList();
        Assert.Single(played);
        Assert.EndsWith("at volume 0.4", played[0]);
        string song = played[0].Substring("[audio] Radio: ".Length).Split(' ')[0];
        string kept = Path.Combine(game.Folder, "Library", "Application Support", "Example Studio", "Billiards", "Songs", song + ".ogg");
        var served = new WWW("http://www.audio-host.example/audio/songs/" + song + ".ogg");
        while (!served.isDone) System.Threading.Thread.Sleep(1);
        Assert.Equal(served.bytes.Select(b => (byte)~b), File.ReadAllBytes(kept));

        game.Run("wait 10"); // after the song's five seconds, the next one
        Assert.Equal(2, game.Log.Count(l => l.StartsWith("[audio] Radio:")));

        Environment.SetEnvironmentVariable("UNITY_NETWORK_REACHABILITY", "NotReachable");
        try
        {
            var offline = new Game(folder: game.Folder);
            offline.WaitForLevel("Game_9Ball");
            offline.Run("wait 6");
            Assert.Single(offline.Log, l => l.StartsWith("[audio] Radio:"));
            offline.Run("wait 18"); // the two songs kept, then again one of them
            Assert.Equal(3, offline.Log.Count(l => l.StartsWith("[audio] Radio:")));
        }
        finally { Environment.SetEnvironmentVariable("UNITY_NETWORK_REACHABILITY", null); }

        var again = new Game(withServers: true, folder: game.Folder, beforeStart: g => // a list that ends with a line break
            File.WriteAllText(Path.Combine(g.Folder, "servers", "www.audio-host.example", "audio", "billiardssongs.txt"), "First Song,Band,5\n"));
        again.WaitForLevel("Game_9Ball");
        again.Run("wait 16");
        Assert.Equal(2, again.Log.Count(l => l.StartsWith("[audio] Radio:")));
    }

    [Fact]
    public void ThePhrasesAreSpokenAtTheVoiceVolume()
    {
        var game = new Game(beforeStart: g => { PlayerPrefs.SetInt("Mode", 1); PlayerPrefs.SetFloat("VolumeNT", 0.5f); });
        game.WaitForLevel("Game_9Ball");
        game.Run("wait 0.5");
        Assert.Contains("[audio] Phrases: Your turn Player 1 at volume 0.5", game.Log);
    }

    [Fact]
    public void TheAnalyticsServerKeepsTheGamesEvents()
    {
        var game = new Game(withServers: true);
        game.WaitForLevel("Game_9Ball");
        game.Run("wait 0.5");
        Application.Quit();
        game.Run("wait 0.1");
        Assert.True(UnityStandIn.Runtime.QuitRequested); // the game lets the player close once it saved
        game.Run("quit");
        var events = File.ReadAllLines(Path.Combine(game.Folder, "servers", "analytics.log"));
        Assert.All(events, e => Assert.StartsWith("https ", e)); // sent over https
        Assert.Contains(events, e => e.Contains("myform_escena=Splash") && e.Contains("myform_accion=Start%20Game"));
        Assert.Contains(events, e => e.Contains("myform_platform=LinuxPlayer") && e.Contains("myform_sw=1280"));
        Assert.Contains(events, e => e.Contains("myform_escena=Game_9Ball") && e.Contains("myform_accion=Load%20Scene"));
        Assert.Single(events, e => e.Contains("myform_escena=Game_9Ball") && e.Contains("myform_accion=Quit%20Game"));
    }
}
