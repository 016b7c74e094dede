using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Snooker (level Game_Snooker): balls 1..15 red, 16..21 yellow, green, brown, blue, pink, black.</summary>
public class SnookerTests
{
    static Game Snooker(int mode, bool computer)
    {
        return Game.Level("Game_Snooker", mode, computer, seed: 4);
    }

    /// <summary>The cue ball in hand follows the mouse; a click on it drops it.</summary>
    static void DropCueBall(Game game, float x, float z)
    {
        game.Run("move " + Table.Pixel(new Vector3(x, Levels.BallY, z)), "wait 0.1");
        game.Run("click " + Table.Pixel(Table.Ball(0).position));
    }

    /// <summary>Puts a ball in the pockets' tray, as if pocketed.</summary>
    static void Pot(int n)
    {
        Table.Ball(n).position = new Vector3(0, 3.5f, -7.45f);
        Table.Ball(n).GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    static bool Pocketed(int n) => Table.Ball(n).position.y < 4;

    /// <summary>Clicks the button of the screen that shows the given text.</summary>
    static void Press(Game game, string text)
    {
        string line = game.Run("screen").Split('\n').First(l => l.StartsWith("button") && l.EndsWith("\"" + text + "\""));
        var m = Regex.Match(line, @"x=(\S+) y=(\S+) w=(\S+) h=(\S+)");
        float F(int i) => float.Parse(m.Groups[i].Value, System.Globalization.CultureInfo.InvariantCulture);
        game.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0} {1}", F(1) + F(3) / 2, F(2) + F(4) / 2));
    }

    /// <summary>Whether the screen asks the Play / Pass question of a foul.</summary>
    static bool Asks(Game game)
    {
        var buttons = game.Run("screen").Split('\n').Where(l => l.StartsWith("button")).ToList();
        return buttons.Any(l => l.EndsWith("\"Play\"")) && buttons.Any(l => l.EndsWith("\"Pass\""));
    }

    /// <summary>Puts the cue ball at a point and shoots it toward another.</summary>
    static void Shoot(Game game, float fromX, float fromZ, float towardX, float towardZ, float pull)
    {
        Table.Place(0, fromX, fromZ);
        game.Run("wait 0.1");
        game.Run(Table.Shoot(towardX, towardZ, pull));
    }

    /// <summary>Two players; player 1 pots the last red.</summary>
    static Game AfterTheLastRed()
    {
        var game = Snooker(1, false);
        DropCueBall(game, -7.5f, 0);
        for (int n = 2; n <= 15; n++) Pot(n);
        Table.Place(1, 11f, 4.5f);
        Shoot(game, 8f, 1.5f, 11f, 4.5f, 3f);
        Assert.Equal(1, GUINavegation.score1);
        return game;
    }

    [Fact]
    public void TheCueBallGoesInTheDAndAShotThatPotsNothingPassesTheTurn()
    {
        var game = Snooker(1, false);
        DropCueBall(game, -3f, 2f); // past the D: held at its edge
        Vector3 cue = Table.Ball(0).position;
        Assert.True(cue.x <= -7f && (cue - new Vector3(-5.96f, cue.y, 0)).magnitude <= 3.05f, "cue ball at " + cue);

        game.Run(Table.Shoot(8.94f, 1.01f, 2f)); // into the reds, clear of the colours
        Assert.Equal(2, GUINavegation.currentplayer);
        Assert.Equal(1, GUINavegation.turns1);
        Assert.Equal((0, 0), (GUINavegation.score1, GUINavegation.score2));
        Assert.False(Asks(game));
        Assert.Empty(game.Exceptions);
    }

    [Fact]
    public void RedsAndColoursAlternateAndAColourPottedWhileRedsRemainIsRespotted()
    {
        var game = Snooker(1, false);
        DropCueBall(game, -7.5f, 0);
        Table.Clear(15, 1, 2, 3);
        var dot = GameObject.Find("SpinDot").GetComponent<Renderer>().material;
        Assert.Equal(Color.red, dot.color);

        Table.Place(1, 11f, 4.5f);
        Shoot(game, 8f, 1.5f, 11f, 4.5f, 3f);
        Assert.True(Pocketed(1));
        Assert.Equal((1, 1), (GUINavegation.score1, GUINavegation.currentplayer));
        Assert.NotEqual(Color.red, dot.color); // on a colour now

        Table.Place(21, 11f, -4.5f);
        Shoot(game, 8f, -1.5f, 11f, -4.5f, 3f);
        Assert.Equal((8, 1), (GUINavegation.score1, GUINavegation.currentplayer));
        Assert.True((Table.Ball(21).position - new Vector3(11.2f, Levels.BallY, 0)).magnitude < 0.1f, "black at " + Table.Ball(21).position);
        Assert.Equal(Color.red, dot.color); // on a red again

        Table.Place(2, 11f, 4.5f);
        Shoot(game, 8f, 1.5f, 11f, 4.5f, 3f);
        Assert.Equal((9, 1), (GUINavegation.score1, GUINavegation.currentplayer));

        Table.Place(3, 4f, 3f);
        Shoot(game, 2f, 3f, 4f, 3f, 1.5f); // a red first, on a colour
        Assert.True(Asks(game));
        Assert.Equal(9, GUINavegation.score1);
        Assert.Empty(game.Exceptions);
    }

    [Fact]
    public void OnceTheRedsAreGoneTheColoursGoInOrder()
    {
        var game = AfterTheLastRed();

        Table.Place(21, 11f, -4.5f);
        Shoot(game, 8f, -1.5f, 11f, -4.5f, 3f); // any colour after the last red, and it comes back
        Assert.Equal(8, GUINavegation.score1);
        Assert.False(Pocketed(21));

        Table.Place(17, 11f, -4.5f);
        Shoot(game, 8f, -1.5f, 11f, -4.5f, 3f); // the green before the yellow: a foul, and the green comes back
        Assert.True(Asks(game));
        Assert.True((Table.Ball(17).position - new Vector3(-5.96f, Levels.BallY, 3f)).magnitude < 0.1f, "green at " + Table.Ball(17).position);
        Press(game, "Pass");
        Assert.Equal((8, 4, 1), (GUINavegation.score1, GUINavegation.score2, GUINavegation.currentplayer));

        Table.Place(16, 11f, -4.5f);
        Shoot(game, 8f, -1.5f, 11f, -4.5f, 3f); // the yellow: it stays down
        Assert.Equal((10, 1), (GUINavegation.score1, GUINavegation.currentplayer));
        Assert.True(Pocketed(16));
        Assert.Empty(game.Exceptions);
    }

    [Fact]
    public void TheLastBlackLevellingTheScoresIsRespotted()
    {
        var game = AfterTheLastRed();
        for (int n = 16; n <= 20; n++) Pot(n);
        Ball_Spin_Snooker.lastred = false; // the colours went in order: the black is on
        GUINavegation.score2 = 8;
        Table.Place(21, 11f, -4.5f);
        Shoot(game, 8f, -1.5f, 11f, -4.5f, 3f);
        Assert.Equal((8, 8), (GUINavegation.score1, GUINavegation.score2));
        Assert.Contains("[audio] Phrases: Tied Score at volume 1", game.Log);
        Assert.True((Table.Ball(21).position - new Vector3(11.2f, Levels.BallY, 0)).magnitude < 0.1f, "black at " + Table.Ball(21).position);
        Assert.False(Ball_Control_Snooker.pocketed[21]);
        Assert.True(Pocketed(16) && Ball_Control_Snooker.pocketed[16]); // the yellow stays down
        Assert.Empty(game.Exceptions);
    }

    [Fact]
    public void AFoulGivesTheOpponentItsPointsAndTheChoiceToPlayOrPass()
    {
        var game = Snooker(1, false);
        DropCueBall(game, -7.5f, 0);
        Table.Clear(15, 1);

        game.Run(Table.Shoot(-5.96f, 0, 1f)); // player 1 hits the brown first
        Assert.True(Asks(game));
        Assert.Contains("\"Foul. Do you want to play the next shot or pass it to your opponent?\"", game.Run("screen"));
        Press(game, "Play");
        Assert.False(Asks(game));
        Assert.Equal((0, 4, 2), (GUINavegation.score1, GUINavegation.score2, GUINavegation.currentplayer));

        Shoot(game, 11f, 4.5f, 13.45f, 6.95f, 2f); // player 2 pots the cue ball
        Assert.True(Asks(game));
        Assert.True(Pocketed(0));
        Press(game, "Pass");
        game.Run("wait 0.1");
        Assert.Equal((4, 4, 2), (GUINavegation.score1, GUINavegation.score2, GUINavegation.currentplayer));
        Assert.False(Pocketed(0));

        Table.Place(20, 11.8f, 5.2f);
        Table.Place(1, 10.6f, 4f);
        Shoot(game, 8.3f, 1.7f, 10.6f, 4f, 3f); // player 2 hits a red that pots the pink: the pink's value
        Assert.True(Asks(game));
        Press(game, "Play");
        Assert.Equal((10, 4, 1), (GUINavegation.score1, GUINavegation.score2, GUINavegation.currentplayer));
        Assert.Empty(game.Exceptions);
    }

    [Fact]
    public void TheComputerTakesTheFoulPointsPlacesTheCueBallBehindTheColourOnAndPotsIt()
    {
        var game = Snooker(1, true);
        DropCueBall(game, -7.5f, 0);
        for (int n = 1; n <= 15; n++) Pot(n);
        Table.Place(16, -11f, -4.5f); // the yellow, the colour on, by the pocket at (-13.45, -6.95)
        Table.Place(0, 11f, 4.5f);
        game.Run("wait 0.1", Table.Shoot(13.45f, 6.95f, 2f)[0]); // player 1 pots the cue ball

        Vector3 placed = Vector3.zero;
        for (float t = 0; t < 10 && !Pocketed(16); t += 0.05f)
        {
            bool held = CameraControl.whitegrabbed;
            game.Run("wait 0.05");
            if (held && !CameraControl.whitegrabbed) placed = Table.Ball(0).position;
        }
        Assert.False(Asks(game));
        Assert.True((placed - new Vector3(-9.59f, Levels.BallY, -3.09f)).magnitude < 0.3f, "cue ball placed at " + placed);
        Assert.True(Pocketed(16));
        game.Run("wait 0.5");
        Assert.Equal((0, 6, 2), (GUINavegation.score1, GUINavegation.score2, GUINavegation.currentplayer));
        Assert.Empty(game.Exceptions);
    }

    [Fact]
    public void AGameResumedFromAnotherScreenKeepsItsPocketedRedsOutOfTheNextShot()
    {
        var game = Snooker(1, false);
        DropCueBall(game, -7.5f, 0);
        Table.Clear(15, 1);
        Table.Place(1, 11f, 4.5f);
        Shoot(game, 8f, 1.5f, 11f, 4.5f, 3f);
        Assert.Equal(1, GUINavegation.score1);

        Press(game, "Instructions");
        game.Run("wait 0.5");
        Assert.Equal("Instructions", Application.loadedLevelName);
        Press(game, "Game");
        game.Run("wait 0.5");
        Assert.Equal("Game_Snooker", Application.loadedLevelName);
        Assert.True(Pocketed(1));

        Table.Place(21, 11f, -4.5f);
        Shoot(game, 8f, -1.5f, 11f, -4.5f, 3f);
        Assert.False(Asks(game));
        Assert.Equal((8, 1), (GUINavegation.score1, GUINavegation.currentplayer));
        Assert.Empty(game.Exceptions);
    }
}
