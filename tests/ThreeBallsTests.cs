using System.Linq;
using UnityEngine;
using Xunit;

public class ThreeBallsTests
{
    static Game Start3Balls(int mode, bool computer)
    {
        var game = Game.Level("Game_3Balls", mode, computer);
        game.Run("wait 0.5");
        return game;
    }

    /// <summary>The commands that aim a player's cue ball (0 white, 1 yellow) at a point and shoot.</summary>
    static string[] Shoot(int cue, float towardX, float towardZ, float pull)
    {
        Vector3 from = Table.Ball(cue).position, dir = (new Vector3(towardX, from.y, towardZ) - from).normalized;
        return new[] { "drag " + Table.Pixel(from) + " " + Table.Pixel(from - dir * pull) + " 0.3", "wait 8" };
    }

    /// <summary>A carom: the cue ball takes the first ball thin and runs on into the second.</summary>
    static void Carom(Game game, int cue, int first, int second)
    {
        Table.Place(cue, -8f, 0f);
        Table.Place(first, -2f, 0.8f);
        Table.Place(second, 0f, -2.2f);
        game.Run(Shoot(cue, -2f, 0f, 2f));
    }

    /// <summary>The cue ball rolls into open table and touches no ball.</summary>
    static void Miss(Game game, int cue)
    {
        Table.Place(0, -8f, 0f);
        Table.Place(1, 8f, 3f);
        Table.Place(2, 8f, -3f);
        if (cue == 1) { Table.Place(1, -8f, 0f); Table.Place(0, 8f, 3f); }
        game.Run(Shoot(cue, 0f, 0f, 1f));
    }

    [Fact]
    public void ACaromScoresAndKeepsTheTurnAMissPassesItToTheYellowBall()
    {
        var game = Start3Balls(1, false);
        Carom(game, 0, 2, 1);
        Assert.Equal(1, GUINavegation.score1);
        Assert.Equal(1, GUINavegation.currentplayer);

        Miss(game, 0);
        Assert.Equal(2, GUINavegation.currentplayer);
        Assert.Equal(1, GUINavegation.turns1);
        var shown = GUI.LastFrame.Where(s => s.Kind == "label").Select(s => s.Text).ToList();
        Assert.Contains("Sequence", shown);
        Assert.Equal(3, shown.Count(t => t == "1")); // player 1's turns, best run and score

        int shots = GUINavegation.shotcount;
        game.Run(Shoot(0, 0f, 0f, 1f)); // the white is not player 2's ball
        Assert.Equal(shots, GUINavegation.shotcount);
        Assert.Empty(game.Exceptions);
    }

    [Fact]
    public void OnlyThePlayersOwnCueBallTouchingBothOtherBallsIsACarom()
    {
        var game = Start3Balls(1, false);
        Table.Place(0, -8f, 0f);
        Table.Place(2, -4f, 0f);
        Table.Place(1, 0f, 0f);
        game.Run(Shoot(0, 0f, 0f, 2f)); // the white drives the red into the yellow
        Assert.Equal(0, GUINavegation.score1);
        Assert.Equal(2, GUINavegation.currentplayer);

        Carom(game, 1, 0, 2); // player 2's cue ball is the yellow
        Assert.Equal(1, GUINavegation.score2);
        Assert.Equal(0, GUINavegation.score1);
        Assert.Equal(2, GUINavegation.currentplayer);
    }

    [Fact]
    public void ARunCountsItsSequenceUntilAMissEndsTheInningAndTheBestRunStays()
    {
        var game = Start3Balls(1, false);
        Carom(game, 0, 2, 1);
        Carom(game, 0, 1, 2);
        Assert.Equal(2, GUINavegation.score1);
        Assert.Equal(2, GUINavegation.sequence);
        Assert.Equal(2, GUINavegation.rounds1);
        Assert.Equal(0, GUINavegation.turns1);

        Miss(game, 0);
        Assert.Equal(0, GUINavegation.sequence);
        Assert.Equal(1, GUINavegation.turns1);
        Assert.Equal(2, GUINavegation.currentplayer);

        Miss(game, 1);
        Assert.Equal(1, GUINavegation.turns2);
        Assert.Equal(1, GUINavegation.currentplayer);

        Carom(game, 0, 2, 1); // a run of one: the best run of two stays on the scoreboard
        Assert.Equal(3, GUINavegation.score1);
        Assert.Equal(1, GUINavegation.sequence);
        Assert.Equal(2, GUINavegation.rounds1);
    }

    [Fact]
    public void ReachingTheTargetWinsAndRaisesTheTargetByTheCaromCount()
    {
        var game = Start3Balls(1, false);
        GUISettingss.targetcount = 1;
        GUISettingss.caromcount = 2;
        Carom(game, 0, 2, 1);
        Assert.True(GUINavegation.messagenabler);
        Assert.Equal(3, GUISettingss.targetcount);
        Assert.Contains("Player 1 is the winner. The new target score is 3.", game.Run("screen"));

        var yes = GUI.LastFrame.Single(s => s.Kind == "button" && s.Text == "Yes").ScreenRect;
        game.Run($"click {yes.x + 10} {yes.y + 10}", "wait 0.5");
        Assert.False(GUINavegation.messagenabler);
        Carom(game, 0, 1, 2); // 2 of 3: the game goes on
        Assert.False(GUINavegation.messagenabler);
        Carom(game, 0, 2, 1);
        Assert.True(GUINavegation.messagenabler);
        Assert.Equal(5, GUISettingss.targetcount);

        // a new game plays to the target chosen in Settings again, not to the raised one
        game.Run(Screens.Click("Yes", "button"), "wait 0.5");
        game.Run(Screens.Click("New Game", "button"), "wait 0.5");
        Assert.Equal(0, GUINavegation.score1);
        Carom(game, 0, 2, 1);
        Assert.False(GUINavegation.messagenabler);
        Carom(game, 0, 1, 2);
        Assert.True(GUINavegation.messagenabler);
        Assert.Contains("Player 1 is the winner. The new target score is 4.", game.Run("screen"));

        var no = GUI.LastFrame.Single(s => s.Kind == "button" && s.Text == "No").ScreenRect;
        game.Run($"click {no.x + 10} {no.y + 10}", "wait 0.5");
        Assert.False(GUINavegation.messagenabler);
        Assert.Equal(0, GUISettingss.selectionMode); // back to practice
    }

    [Fact]
    public void TheComputerShootsTheYellowBallAndGoesOnAfterACarom()
    {
        var game = Start3Balls(1, true);
        Table.Place(0, -1f, -1.5f);
        Table.Place(2, -2f, 0.8f);
        Table.Place(1, -4f, 0f);
        game.Run(Shoot(0, 0f, -1.5f, 0.3f)[0]); // player 1 barely moves the white: the computer's turn
        int mark = game.Log.Count;
        for (int i = 0; i < 50 && GUINavegation.score2 == 0; i++) game.Run("wait 0.2");
        Assert.Equal(1, GUINavegation.score2);
        Assert.Single(game.Log.Skip(mark), l => l.StartsWith("[audio] Cue:")); // one stroke
        Assert.Equal(2, GUINavegation.currentplayer);
        int shots = GUINavegation.shotcount;
        game.Run("wait 10");
        Assert.True(GUINavegation.shotcount > shots); // and shoots again
        Assert.Empty(game.Exceptions);
    }

    [Fact]
    public void OnTheYellowsTurnCLooksAtTheYellowBall()
    {
        var game = Start3Balls(1, false);
        Miss(game, 0);
        Assert.Equal(2, GUINavegation.currentplayer);
        game.Run("key c", "wait 2");
        Vector3 cam = Camera.main.transform.position, yellow = Table.Ball(1).position;
        Assert.Equal(yellow.x, cam.x, 0.1);
        Assert.Equal(yellow.z, cam.z, 0.1);
    }
}
