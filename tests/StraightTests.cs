using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Straight pool (14.1 continuous): the called ball in the called pocket scores a point for each ball
/// pocketed on the shot, the last ball down brings a new rack, the target score wins and is then raised.</summary>
public class StraightTests
{
    /// <summary>The Straight level as the Settings screen starts it, with the cue ball dropped in the kitchen.</summary>
    static Game Start(int mode, bool computer = false)
    {
        var game = Game.Level("Game_Straight", mode, computer, seed: 14);
        string kitchen = Table.Pixel(new Vector3(-8f, Levels.BallY, 0));
        game.Run("wait 0.5", "move " + kitchen, "click " + kitchen);
        return game;
    }

    /// <summary>Puts a ball below the cloth, off the table, where the game takes it for pocketed.</summary>
    static void Pocketed(params int[] balls)
    {
        foreach (int n in balls) Table.Ball(n).position = new Vector3(-20 - n, 3.5f, 20);
    }

    /// <summary>Calls a shot as the player does: a click on the ball, then on the pocket's selector when they show.</summary>
    static void Call(Game game, int ball, int pocket) =>
        game.Run("click " + Table.Pixel(Table.Ball(ball).position), "wait 1", "click " + Table.Pixel(Levels.Pockets[pocket - 1] + new Vector3(0, 1.2f, 0)), "wait 1.2");

    /// <summary>Two players, the 1 before the corner pocket 1 with the cue ball behind it, the 2 in the middle of the table.</summary>
    static Game TwoBallsLeft()
    {
        var game = Start(1);
        Pocketed(Enumerable.Range(3, 13).ToArray());
        Table.Place(1, 11f, 4.5f);
        Table.Place(2, 2f, -3f);
        Table.Place(0, 8f, 1.5f);
        game.Run("wait 0.2");
        return game;
    }

    static bool Said(Game game, string phrase) => game.Log.Any(l => l.Contains("Phrases: " + phrase + " at"));

    [Fact]
    public void TheCalledBallInTheCalledPocketScoresAndKeepsTheTurnAMissPassesIt()
    {
        var game = TwoBallsLeft();

        Call(game, 1, 1);
        game.Run(Table.Shoot(11f, 4.5f, 3f));
        Assert.True(Ball_Control_Straight.pocketed[1]);
        Assert.Equal(1, GUINavegation.score1);
        Assert.Equal(1, GUINavegation.currentplayer);
        Assert.Contains("label   x=360 y=670 w=80 h=80 \"1\"", game.Run("screen")); // Player 1's score on the scoreboard

        Call(game, 2, 3);
        game.Run(Table.Shoot(2f, -3f, 0.5f));
        Assert.False(Ball_Control_Straight.pocketed[2]);
        Assert.Equal(1, GUINavegation.score1);
        Assert.Equal(2, GUINavegation.currentplayer);
        Assert.True(Said(game, "Fault. Relocate the ball. Your turn Player 2")); // no ball hit: a foul, the cue ball in hand
        Assert.Empty(game.Exceptions);
    }

    [Fact]
    public void TheGameAsksForTheCallAndABallInAnotherPocketScoresNothing()
    {
        var game = TwoBallsLeft();
        Vector3 cue = Table.Ball(0).position;

        game.Run(Table.Shoot(11f, 4.5f, 3f)[0], "wait 2");
        Assert.True(Said(game, "Please select the ball and pocket first"));
        Assert.Equal(1, GUINavegation.shotcount);
        Assert.Equal(cue, Table.Ball(0).position);

        game.Run("click " + Table.Pixel(Table.Ball(1).position), "wait 1");
        game.Run(Table.Shoot(11f, 4.5f, 3f)[0], "wait 2");
        Assert.True(Said(game, "Please select the pocket first"));
        Assert.Equal(1, GUINavegation.shotcount);

        game.Run("click " + Table.Pixel(Levels.Pockets[1] + new Vector3(0, 1.2f, 0)), "wait 1.2");
        Assert.Equal(2, Ball_Spin_Straight.selectedpocket);
        game.Run(Table.Shoot(11f, 4.5f, 3f));
        Assert.True(Ball_Control_Straight.pocketed[1]);
        Assert.Equal(0, GUINavegation.score1);
        Assert.Equal(2, GUINavegation.currentplayer);
    }

    [Fact]
    public void PocketingTheLastBallRacksAllFifteenAgainAndThePlayerGoesOn()
    {
        var game = Start(1);
        Pocketed(Enumerable.Range(2, 14).ToArray());
        Table.Place(1, 11f, 4.5f);
        Table.Place(0, 8f, 1.5f);
        game.Run("wait 0.2");
        Assert.Equal(14, Ball_Control_Straight.pocketed.Count(p => p));

        Call(game, 1, 1);
        game.Run(Table.Shoot(11f, 4.5f, 3f));
        Assert.Equal(1, GUINavegation.score1);
        Assert.Equal(1, GUINavegation.currentplayer);
        Assert.DoesNotContain(true, Ball_Control_Straight.pocketed);
        for (int n = 1; n <= 15; n++)
        {
            Vector3 p = Table.Ball(n).position;
            Assert.True(p.x > 5.5f && p.x < 10.5f && Mathf.Abs(p.z) < 2.5f && p.y > 4.4f, "ball " + n + " at " + p);
        }

        // the new rack is played on: the player calls and shoots again
        Call(game, 5, 1);
        Assert.Equal(5, Ball_Spin_Straight.selectedball);
        Assert.Equal(1, Ball_Spin_Straight.selectedpocket);
    }

    [Fact]
    public void ReachingTheTargetScoreWinsAndRaisesTheTarget()
    {
        var game = Start(1);
        GUISettingss.targetcount = 1;
        GUISettingss.caromcount = 10;
        Pocketed(Enumerable.Range(3, 13).ToArray());
        Table.Place(1, 11f, 4.5f);
        Table.Place(2, -11f, -4.5f);
        Table.Place(0, 8f, 1.5f);
        game.Run("wait 0.2");

        Call(game, 1, 1);
        game.Run(Table.Shoot(11f, 4.5f, 3f));
        Assert.Equal(11, GUISettingss.targetcount);
        string screen = game.Run("screen");
        Assert.Contains("Player 1 is the winner. The new target score is 11.", screen);
        Assert.Contains("\"Yes\"", screen);

        game.Run("click 580 450", "wait 0.5");
        Assert.False(GUINavegation.messagenabler);
        Assert.Equal("Game_Straight", Application.loadedLevelName);
        Assert.Equal(1, GUISettingss.selectionMode);
        Assert.Equal(1, GUINavegation.score1);

        // two points are short of the new target
        Table.Place(0, -8f, -1.5f);
        game.Run("wait 0.2");
        Call(game, 2, 4);
        game.Run(Table.Shoot(-11f, -4.5f, 3f));
        Assert.Equal(2, GUINavegation.score1);
        Assert.Equal(11, GUISettingss.targetcount);
        Assert.False(GUINavegation.messagenabler);
        Assert.Equal(1, GUINavegation.currentplayer);
    }

    [Fact]
    public void TheComputerCallsAndPotsAndThePointIsItsOwn()
    {
        var game = Start(1, computer: true);
        Pocketed(Enumerable.Range(3, 13).ToArray());
        Table.Place(1, 11f, 4.5f);
        Table.Place(2, 5f, -3f);
        Table.Place(0, 8f, 1.5f);
        game.Run("wait 0.2");

        Call(game, 1, 2);
        game.Run(Table.Shoot(11f, 4.5f, 3f)[0]);
        for (int i = 0; i < 20 && GUINavegation.shotcount < 3; i++) game.Run("wait 0.5");
        for (int i = 0; i < 20 && GUINavegation.shotstarted; i++) game.Run("wait 0.5");
        // the computer called the 2 in the side pocket and sank it, the last ball of the rack
        Assert.Equal(3, GUINavegation.shotcount);
        Assert.Equal(3, Ball_Spin_Straight.selectedpocket);
        Assert.Equal(0, GUINavegation.score1);
        Assert.Equal(1, GUINavegation.score2);
        Assert.Equal(2, GUINavegation.currentplayer);
        Assert.DoesNotContain(true, Ball_Control_Straight.pocketed);
    }

    [Fact]
    public void TheComputerShootsTheFifteenWhenItIsTheLastBallAndItFindsNoPot()
    {
        var game = Start(1, computer: true);
        Pocketed(Enumerable.Range(1, 14).ToArray());
        Table.Place(15, 0f, 0f);
        Table.Place(0, -6f, 0f);
        game.Run("wait 0.2");

        Call(game, 15, 6);
        game.Run(Table.Shoot(0f, 0f, 1f)[0]);
        for (int i = 0; i < 600 && GUINavegation.currentplayer == 1; i++) game.Run("wait 0.016");
        Assert.Equal(2, GUINavegation.currentplayer);
        // the miss left the cue ball frozen to the 15 on the foot rail: nothing the computer tries pots it
        Table.Place(15, 12.5f, 0f);
        Table.Place(0, 11.5f, 0f);
        int shots = GUINavegation.shotcount;

        for (int i = 0; i < 20 && GUINavegation.shotcount == shots; i++) game.Run("wait 0.5");
        Assert.Equal(15, Ball_Spin_Straight.selectedball);
        Assert.Equal(shots + 1, GUINavegation.shotcount);
        Assert.Empty(game.Exceptions);
    }
}
