using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void ChoicesMadeOnTheSettingsScreenReachTheGameAndTheNextStart()
    {
        var game = new Game().Open("Settings");
        game.Run(Screens.Click("8-Ball"), Screens.Click("Two Players"), Screens.Click("Oak"), "wait 0.1");
        var music = GUI.LastFrame.SkipWhile(s => s.Text != "Music Volume").First(s => s.Text == "25").ScreenRect;
        game.Run($"click {music.x + 5} {music.y + 5}");
        var fields = GUI.LastFrame.Where(s => s.Kind == "field").Select(s => s.ScreenRect).ToList();
        game.Run($"click {fields[0].x + 5} {fields[0].y + 5}", "type " + string.Concat(Enumerable.Repeat("\\b", 8)) + "Alice");
        game.Run($"click {fields[1].x + 5} {fields[1].y + 5}", "type " + string.Concat(Enumerable.Repeat("\\b", 8)) + "Bob");
        GUIQuabetix.password = "secret"; // as a registered player types it to log in
        game.Run(Screens.Click("Game", "button"), "wait 0.5");

        Assert.Equal("Game_8Ball", Application.loadedLevelName);
        Assert.DoesNotContain("secret", System.IO.File.ReadAllText(System.IO.Path.Combine(game.Folder, "prefs.txt"))); // the password is not kept on disk
        string screen = game.Run("screen");
        Assert.Contains("\"Alice\"", screen);
        Assert.Contains("\"Bob\"", screen);
        Assert.Contains("material Oak", game.Run("where Mesa"));
        game.Run("quit");

        var next = new Game(folder: game.Folder);
        next.WaitForLevel("Game_8Ball");
        Assert.Equal(("Alice", "Bob", 1, 2), (GUISettingss.player1, GUISettingss.player2, GUISettingss.selectionMode, GUISettingss.selectTable));
        Assert.Equal(0.25f, GUISettingss.volumeBG);
    }

    [Fact]
    public void AnotherGameChosenAfterAShotStartsAfresh()
    {
        var game = Game.Level("Game_9Ball", 1, false);
        var kitchen = Table.Pixel(new Vector3(-8f, Levels.BallY, 0));
        game.Run("move " + kitchen, "click " + kitchen);
        game.Run(Table.Shoot(-12f, 2f, 1f)); // a miss: the turn passes, the game has started
        Assert.Equal(1, GUINavegation.turns1);
        game.Run(Screens.Click("Settings", "button"), "wait 0.2");
        game.Run(Screens.Click("3 Balls"), "wait 0.1");
        game.Run(Screens.Click("Game", "button"), "wait 0.5");
        Assert.Equal("Game_3Balls", Application.loadedLevelName);
        Assert.Equal((0, 1), (GUINavegation.turns1, GUINavegation.currentplayer));
        Assert.Equal(GUINavegation.initposition[2], Table.Ball(2).position, new Vector3Tolerance());
    }

    class Vector3Tolerance : System.Collections.Generic.IEqualityComparer<Vector3>
    {
        public bool Equals(Vector3 a, Vector3 b) => (a - b).magnitude < 0.05f;
        public int GetHashCode(Vector3 v) => 0;
    }

    [Fact]
    public void TheScreensAndTheInstructionsShowTheLanguageChosen()
    {
        var game = new Game().Open("Settings");
        game.Run(Screens.Click("French"), "wait 0.1");
        game.Run(Screens.Click("Instructions", "button"), "wait 0.2");
        string screen = game.Run("screen");
        Assert.Contains("\"Paramètres\"", screen); // the navigation bar in French
        Assert.Contains("Pour tirer", screen);      // the instructions in French

        game.Run(Screens.Click("Paramètres", "button"), "wait 0.2");
        game.Run(Screens.Click("Arabic"), "wait 0.1");
        game.Run(Screens.Click("Instructions", "button"), "wait 0.2");
        var text = GUI.LastFrame.Single(s => s.Kind == "label" && s.Text.Length > 500).Text;
        Assert.Contains(text, c => c >= '\uFE70' && c <= '\uFEFF'); // shaped by ArabicFixer
        Assert.Equal(TextAnchor.UpperRight, ((GUIInstructions)Object.FindObjectOfType(typeof(GUIInstructions))).CustomTextBox.alignment);
        Assert.Contains("\"Settings\"", game.Run("screen")); // no Arabic texts: the screens fall back to English
    }
}
