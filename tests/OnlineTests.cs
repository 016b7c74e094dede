using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class OnlineTests
{
    static Game ToOnlinePanel(Game game)
    {
        game.Open("Settings").Run(Screens.Click("Online"), "wait 0.1");
        game.Run(Screens.Click("Login", "button"));
        for (int i = 0; i < 100 && !GUIQuabetix.loggedin; i++) game.Run("wait 0.2");
        Assert.True(GUIQuabetix.loggedin);
        Assert.StartsWith("Trial", GUIQuabetix.username); // a trial copy logs in under a TrialNNN name
        return game;
    }

    /// <summary>Another player in the lobby, calling it as the game does.</summary>
    class LobbyClient
    {
        readonly HttpClient http = new HttpClient();
        readonly string room;
        public readonly string Name, Id;
        public string Last = "0";
        public LobbyClient(string redirect, string name)
        {
            room = redirect + "/www.billiards-lobby.example/BilliardsRoom/";
            Name = name;
            Id = http.GetStringAsync(room + "blab.php?blab_name=available%23" + name).Result.Split('\n')[7].Replace("ajx_user=parseInt('", "").Replace("');", "");
        }
        /// <summary>Calls the room (posting a line if given) and returns the texts of the lines that came since the last call.</summary>
        public List<string> Beam(string line = null)
        {
            var form = new Dictionary<string, string> { ["ajx_user"] = Id, ["ajx_name"] = "available#" + Name, ["ajx_last"] = Last, ["ajx_zone"] = "0", ["rnd"] = "36843314" };
            if (line != null) form["ajx_line"] = line;
            string text = http.PostAsync(room + "aroom.php", new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
            Last = text.Substring(0, text.IndexOf('^'));
            return text.Split('^')[1].Split('|', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Substring(l.IndexOf('*', l.IndexOf('*') + 1) + 1)).ToList();
        }
    }

    [Fact]
    public void TheLoginAndTheInvitationsGoThroughTheLobby()
    {
        var game = ToOnlinePanel(new Game(withServers: true));
        string me = GUIQuabetix.username;
        var bob = new LobbyClient(game.Redirect, "Bob");
        bob.Beam();
        game.Run("wait 3");
        Assert.Contains("\"Bob (available)\"", game.Run("screen")); // the friends list

        game.Run(Screens.Click("Bob (available)"), "wait 0.1");
        game.Run(Screens.Click("Invite", "button"), "wait 0.5");
        Assert.Contains(bob.Beam(), l => l.StartsWith("003 0 10 invitation to Bob withpublicip 127.0.0.1 andlocalip 127.0.0.1 natstatus"));
        bob.Beam("ok"); // a short line in the room is read past
        bob.Beam("003 Invitation denied from Bob to " + me);
        game.Run("wait 3");
        string declined = game.Run("screen");
        Assert.Contains("Bob did not accept your invitation.", declined);
        Assert.DoesNotContain("Waiting for the response of Bob.", declined); // the ended invitation's message is gone
        Assert.Equal(string.Empty, GUIQuabetix.invited);

        game.Run("wait 4", Screens.Click("Invite", "button"), "wait 0.5");
        bob.Beam();
        bob.Beam("003 Invitation accepted from Bob to " + me);
        game.Run("wait 3");
        Assert.Equal("Bob", GUIQuabetix.opponent);
        Assert.Contains(bob.Beam(), l => l.EndsWith(" Server ready from " + me + " to Bob")); // the organizer's server listens
        Assert.Equal((me, "Bob"), (GUISettingss.player1, GUISettingss.player2));

        var other = new LobbyClient(game.Redirect, "Carol");
        other.Beam();
        game.Run("wait 3");
        other.Beam("003 0 10 invitation to " + me + " withpublicip 127.0.0.1 andlocalip 127.0.0.1 natstatus N");
        game.Run("wait 3");
        Assert.Contains(other.Beam(), l => l == "003 Invitation denied from " + me + " to Carol"); // busy: a late invitation is cut
        Assert.Empty(game.Exceptions);
    }

    [Fact]
    public void AnOpponentGoneFromTheRoomEndsTheOnlineGameOnce()
    {
        var game = ToOnlinePanel(new Game(withServers: true));
        GUIQuabetix.opponent = "Bob"; // never in the room
        GUISettingss.selectionMode = 2;
        Application.LoadLevel("Game_8Ball");
        game.WaitForLevel("Game_8Ball");
        for (int i = 0; i < 100 && GUIQuabetix.loggedin; i++) game.Run("wait 0.2");
        game.Run("wait 4");
        Assert.False(GUIQuabetix.loggedin);
        Assert.Equal(0, GUISettingss.selectionMode); // back to practice
        Assert.Single(Regex.Matches(GUINavegation.chatLog, "Bob is not online. Disconnecting...")); // the polls one at a time
    }

    [Fact]
    public void TwoGamesPlayOnlineTheShotScoreTurnAndChatReachTheOther()
    {
        var game = new Game(withServers: true, realTime: true);
        string folderB = Path.Combine(game.Folder, "B");
        Directory.CreateDirectory(folderB);
        // the other player: the game in a process of its own, driven by its typed commands (positions from the Settings screen's layout)
        string script = Path.Combine(folderB, "moves.txt");
        File.WriteAllLines(script, new[]
        {
            "wait 6", "click 580 30", "wait 1", "click 540 125", "wait 0.5", "click 980 130", // Settings, Online, Login
            "wait 22", "screen", "click 980 380",                                             // accept the invitation
            "wait 25", "level", "where Ball 0", "screen",                                     // after the organizer's shot
            "click 580 30", "wait 0.5", "click 560 495", "type hi from B", "click 715 495",   // chat
            "wait 15", "screen",                                                              // after the organizer's logout
        });
        var psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Billiards.dll") + "\" \"" + script + "\"")
        { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false, WorkingDirectory = folderB };
        psi.Environment["HOME"] = folderB;
        psi.Environment["XDG_DOCUMENTS_DIR"] = folderB;
        psi.Environment["UNITY_PREFS_DIR"] = folderB;
        psi.Environment["UNITY_WWW_REDIRECT"] = game.Redirect;
        using var other = Process.Start(psi);
        var output = other.StandardOutput.ReadToEndAsync();
        var errors = other.StandardError.ReadToEndAsync();
        try
        {
            ToOnlinePanel(game);
            for (int i = 0; i < 100 && GUIQuabetix.friendslist.Length < 2; i++) game.Run("wait 0.2");
            game.Run("wait 0.5", Screens.Click(GUIQuabetix.friendslist.First(f => f != GUIQuabetix.username) + " (available)"), "wait 0.1");
            game.Run(Screens.Click("Invite", "button"));
            for (int i = 0; i < 300 && Application.loadedLevelName != "Game_9Ball"; i++) game.Run("wait 0.1");
            Assert.Equal("Game_9Ball", Application.loadedLevelName); // loaded through NetworkLevelLoad by the other's RPC
            Assert.Contains("[log] Loading level Game_9Ball with prefix 1", game.Log);
            game.Run("wait 1");
            var kitchen = Table.Pixel(new Vector3(-8f, Levels.BallY, 0));
            game.Run("move " + kitchen, "click " + kitchen);
            game.Run(Table.Shoot(6f, 0f, 8f).Take(1).ToArray());
            game.Run("wait 1");
            for (int i = 0; i < 200 && GUINavegation.shotstarted; i++) game.Run("wait 0.1");
            Vector3 cue = Table.Ball(0).position;
            int score = GUINavegation.score1, turns = GUINavegation.turns1;
            for (int i = 0; i < 250 && !GUINavegation.chatLog.Contains("hi from B"); i++) game.Run("wait 0.1");
            Assert.Contains("hi from B", GUINavegation.chatLog);
            game.Run(Screens.Click("Logout", "button"), "wait 2");
            Assert.Equal(0, GUISettingss.selectionMode);

            Assert.True(other.WaitForExit(60000));
            string b = output.Result;
            string afterShot = b.Substring(b.IndexOf("Game_9Ball\n"));
            var where = afterShot.Substring(afterShot.IndexOf("world (") + 7).Split(')')[0].Split(", ").Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            Assert.Equal(cue.x, where[0], 0.05); // the cue ball went where it went here
            Assert.Equal(cue.z, where[2], 0.05);
            string board = afterShot.Substring(afterShot.IndexOf("== Game_9Ball"));
            Assert.Contains($"label   x=40 y=670 w=80 h=80 \"{turns}\"", board); // the scoreboard followed
            Assert.Contains($"label   x=360 y=670 w=80 h=80 \"{score}\"", board);
            string last = b.Substring(b.LastIndexOf("== Game_9Ball"));
            Assert.Contains("\"New Game\"", last); // back to practice
            Assert.DoesNotContain("[exception]", errors.Result);
            Assert.Empty(game.Exceptions);
        }
        finally { if (!other.HasExited) other.Kill(); }
    }
}
