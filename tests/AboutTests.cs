using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AboutTests
{
    static Game ToAbout(Game game)
    {
        game.WaitForLevel("Game_9Ball");
        game.Run("wait 0.1", Screens.Click("About", "button"), "wait 0.5");
        Assert.Equal("About", Application.loadedLevelName);
        return game;
    }

    [Fact]
    public void TheTrialSendsAGameToAboutAfterFiveShots()
    {
        var game = new Game();
        game.WaitForLevel("Game_9Ball");
        var kitchen = Table.Pixel(new Vector3(-8f, Levels.BallY, 0));
        game.Run("move " + kitchen, "click " + kitchen);
        for (int shot = 1; shot <= 5; shot++)
        {
            Assert.Equal("Game_9Ball", Application.loadedLevelName);
            game.Run(Table.Shoot(-12f, 0, 0.5f));
        }
        Assert.Equal("About", Application.loadedLevelName);
        Assert.Contains("Trial Version 9.1.0.0", game.Run("screen"));
    }

    [Fact]
    public void AWrongKeyIsRefusedWithItsMessage()
    {
        var game = new Game(beforeStart: g => { PlayerPrefs.SetString("Email", "player@example.com"); PlayerPrefs.SetString("KeyCode", "ABCDEFGH-IJKLMNOP-QRSTUVWX-YZABCDEF"); });
        game.Run("wait 1.5");
        Assert.Contains("The stored email address and key code do not match.", game.Run("screen"));

        ToAbout(game);
        var fields = GUI.LastFrame.Where(s => s.Kind == "field").Select(s => s.ScreenRect).ToList();
        game.Run($"click {fields[0].x + 5} {fields[0].y + 5}", "type player@example.com");
        game.Run($"click {fields[1].x + 5} {fields[1].y + 5}", "type ABCDEFGH-IJKLMNOP-QRSTUVWX-YZABCDEF", "wait 0.1");
        game.Run(Screens.Click("Unlock", "button"), "wait 0.5");
        Assert.Contains("The email address and the key code do not match.", game.Run("screen"));
        Assert.False(GUIAbout.unlocked);
    }

    [Fact]
    public void AVerificationAndAPurchaseAnswerUnpaid()
    {
        var game = ToAbout(new Game(withServers: true));
        var email = GUI.LastFrame.First(s => s.Kind == "field").ScreenRect;
        game.Run($"click {email.x + 5} {email.y + 5}", "type a@b.cde", "wait 0.1");
        game.Run("type \\b\\b", "wait 0.1", Screens.Click("Verify", "button"), "wait 0.5");
        Assert.Contains("Please enter a valid email address.", game.Run("screen"));
        game.Run($"click {email.x + 5} {email.y + 5}", "type om", "wait 0.1", Screens.Click("Verify", "button"), "wait 1");
        Assert.Contains("We could not find your purchase yet.", game.Run("screen")); // the licence server's refusal

        game.Run($"click {email.x + 5} {email.y + 5}", "type \\b\\b\\b\\b\\b\\b\\b", "wait 0.2");
        game.Run(Screens.Click("License\nUS $4.95", "button"), "wait 1");
        Assert.Contains(game.Log, l => l.Contains("xdg-open https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick"));
        Assert.False(GUIAbout.unlocked);
        Assert.Equal(0, GUIAbout.koins);
    }

    [Theory]
    [InlineData("22", false), InlineData("23", true)]
    public void TheSplashOffersTheNewVersionOnlyWhenTheMajorVersionDiffers(string published, bool offered)
    {
        var game = new Game(withServers: true, beforeStart: g =>
        {
            Directory.CreateDirectory(Path.Combine(g.Folder, "servers", "www.quabetix.com", "Billiards", "downloads"));
            File.WriteAllText(Path.Combine(g.Folder, "servers", "www.quabetix.com", "Billiards", "downloads", "mayorversion.txt"), published);
        });
        game.Run("wait 1.5");
        Assert.Equal(offered, game.Run("screen").Contains("\"Download New Version\""));
        if (offered)
        {
            game.Run(Screens.Click("Download New Version", "button"));
            Assert.Contains("[shell] xdg-open https://www.quabetix.com/Billiards/downloads/Linux/Billiards.zip", game.Log);
        }
    }
}
