using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartShowsSplashThenThe9BallLevelWithItsNavigationAndScoreboard()
    {
        var game = new Game();
        Assert.Equal("Splash", Application.loadedLevelName);
        game.Run("wait 2");
        Assert.Equal("Splash", Application.loadedLevelName); // the intro sound is still playing
        game.WaitForLevel("Game_9Ball");
        string screen = game.Run("wait 0.1", "screen");
        foreach (var text in new[] { "\"New Game\"", "\"Settings\"", "\"Instructions\"", "\"About\"", "\"Player 1\"", "\"Turns\"", "\"Score\"" })
            Assert.Contains(text, screen);
        Assert.Empty(game.Exceptions);
    }

    [Theory]
    [InlineData("Game_9Ball"), InlineData("Game_8Ball"), InlineData("Game_3Balls"), InlineData("Game_Straight"), InlineData("Game_Snooker")]
    [InlineData("Settings"), InlineData("Instructions"), InlineData("About")]
    public void EachLevelBuildsAndRunsWithoutAnException(string level)
    {
        var game = new Game();
        game.WaitForLevel("Game_9Ball");
        Application.LoadLevel(level);
        game.Run("wait 3");
        Assert.Equal(level, Application.loadedLevelName);
        Assert.Empty(game.Exceptions);
    }
}
