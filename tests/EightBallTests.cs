using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>8-Ball for two players on one machine: fouls and points, the groups, the pocket called for the 8, the 8's win and loss.</summary>
public class EightBallTests
{
    static Game Start()
    {
        var game = Game.Level("Game_8Ball", 1, false);
        UnityEngine.Random.seed = 8;
        game.Run("wait 0.5");
        return game;
    }

    /// <summary>The cue ball in hand follows the mouse; a click drops it.</summary>
    static void Drop(Game game, Vector3 at)
    {
        string p = Table.Pixel(at);
        game.Run("move " + p, "wait 0.1", "click " + p);
    }

    /// <summary>A ball pocketed earlier: in the tray where the game puts them.</summary>
    static void Sink(int n) => Table.Ball(n).position = new Vector3(0, 3.5f, -7.45f);

    /// <summary>Puts ball n three units before the pocket, on the line from the table's centre, and returns
    /// where the cue ball goes to send it straight in, three units behind it.</summary>
    static Vector3 Line(int n, int pocket)
    {
        Vector3 dir = new Vector3(Levels.Pockets[pocket - 1].x, 0, Levels.Pockets[pocket - 1].z).normalized, ball = Levels.Pockets[pocket - 1] - dir * 3;
        Table.Place(n, ball.x, ball.z);
        return ball - dir * 3;
    }

    static string Pot(Game game, int n, int pocket, bool inHand = false)
    {
        Vector3 cue = Line(n, pocket);
        if (inHand) Drop(game, cue);
        else Table.Place(0, cue.x, cue.z);
        Vector3 ball = Table.Ball(n).position;
        return game.Run(Table.Shoot(ball.x, ball.z, 4f));
    }

    static string Spoken(Game game) => string.Join("\n", game.Log.Where(l => l.StartsWith("[audio] Phrases:")));

    [Fact]
    public void AFoulPassesTheTurnWithTheBallInHandAndAPocketedBallScores()
    {
        var game = Start();
        Drop(game, new Vector3(-8.5f, Levels.BallY, 0));
        Table.Clear(15, 1);
        Table.Place(1, 5, 3);
        game.Run(Table.Shoot(-8.5f, 5, 1f)); // into the cushion: no ball touched

        Assert.Equal(2, GUINavegation.currentplayer);
        Assert.Contains("Fault. Relocate the ball. Your turn Player 2", Spoken(game));
        Assert.True(CameraControl.whitegrabbed);
        Pot(game, 1, 1, inHand: true);

        Assert.Equal(2, GUINavegation.currentplayer);
        Assert.Equal("Stripe", Ball_Spin_8Ball.groupballs1); // player 2 took the solids: player 1 has the stripes
        string screen = game.Run("screen");
        Assert.Contains("label   x=780 y=670 w=80 h=80 \"5\"", screen); // player 2's score
        Assert.Contains("label   x=40 y=670 w=80 h=80 \"1\"", screen);  // player 1's turns
        Assert.Empty(game.Exceptions);
    }

    [Fact]
    public void TheFirstLegalPocketingGivesTheGroupsThenTouchingTheOtherGroupFirstIsAFoul()
    {
        var game = Start();
        Drop(game, new Vector3(-8.5f, Levels.BallY, 0));
        Table.Clear(15, 1, 2, 9);
        Table.Place(1, -3, 4);
        Table.Place(2, -3, -4);
        Pot(game, 9, 2); // player 1 pockets a stripe: stripes are his, solids player 2's
        Assert.Equal("Stripe", Ball_Spin_8Ball.groupballs1);
        Assert.Equal(5, GUINavegation.score1);
        Assert.Equal(1, GUINavegation.currentplayer);

        Pot(game, 1, 6); // a solid first: a foul, the 1 scores nothing
        Assert.Equal(5, GUINavegation.score1);
        Assert.Equal(2, GUINavegation.currentplayer);
        Assert.True(CameraControl.whitegrabbed);

        Pot(game, 2, 3, inHand: true); // player 2's own ball
        Assert.Equal(5, GUINavegation.score2);
        Assert.Equal(2, GUINavegation.currentplayer);
    }

    [Fact]
    public void The8InThePocketCalledOnTheSelectorsAfterTheGroupWinsInAnotherItLoses()
    {
        foreach (var (called, pocketed, winner) in new[] { (3, 3, "Player 1"), (5, 2, "Player 2") })
        {
            var game = Start();
            Drop(game, new Vector3(-8.5f, Levels.BallY, 0));
            Table.Clear(15, 1, 2, 8);
            for (int n = 3; n <= 7; n++) Sink(n);
            Pot(game, 1, 5); // solids for player 1
            Assert.Equal("Solid", Ball_Spin_8Ball.groupballs1);
            Assert.Contains("inactive", game.Run("where Selector" + called));

            Pot(game, 2, 2); // the last solid: the selectors show, and the pocket must be called before the aim
            Assert.DoesNotContain("inactive", game.Run("where Selector" + called));
            string cue = Table.Pixel(Table.Ball(0).position);
            game.Run("click " + cue, "wait 0.1");
            Assert.Contains("Please select the pocket first", Spoken(game));
            Assert.Contains("hidden", game.Run("where Taco"));
            game.Run("click " + Table.Pixel(Levels.Pockets[called - 1] + new Vector3(0, 1.2f, 0)), "wait 1.5");
            Assert.Contains("inactive", game.Run("where Selector" + called));

            Pot(game, 8, pocketed);
            Assert.Contains(winner + " is the winner.", game.Run("wait 0.1", "screen"));
            Assert.Empty(game.Exceptions);
        }
    }

    [Fact]
    public void The8PocketedBeforeTheGroupIsClearedLosesButOnTheBreakItWins()
    {
        var game = Start();
        Drop(game, new Vector3(-8.5f, Levels.BallY, 0));
        Table.Clear(15, 8);
        Pot(game, 8, 1);
        Assert.Contains("Player 1 is the winner.", game.Run("wait 0.1", "screen"));

        game = Start();
        Drop(game, new Vector3(-8.5f, Levels.BallY, 0));
        Table.Clear(15, 1, 8);
        Pot(game, 1, 1); // solids for player 1, six of them still out
        Assert.Equal("Solid", Ball_Spin_8Ball.groupballs1);
        Pot(game, 8, 2);
        Assert.Contains("Player 2 is the winner.", game.Run("wait 0.1", "screen"));
    }
}
