using System.Linq;
using UnityEngine;
using Xunit;

public class NineBallTests
{
    static Game Start9Ball(int mode, bool computer)
    {
        var game = Game.Level("Game_9Ball", mode, computer);
        var kitchen = Table.Pixel(new Vector3(-8f, Levels.BallY, 0));
        game.Run("move " + kitchen, "click " + kitchen); // drops the cue ball in hand
        return game;
    }

    /// <summary>Puts a ball in the tray, where the game counts it as pocketed.</summary>
    static void Pot(Game game, params int[] balls)
    {
        foreach (int n in balls) Table.Ball(n).position = new Vector3(0, 3.5f, -7.45f);
        game.Run("wait 0.1");
    }

    [Fact]
    public void APocketedBallScoresItsNumberAndAFoulPassesTheTurn()
    {
        var game = Start9Ball(1, false);
        Table.Clear(9, 1, 9);
        Table.Place(1, 11.5f, 5f);
        Table.Place(0, 10.44f, 3.94f); // close behind the 1 on its line to the corner: the cue ball stops where it hits
        game.Run(Table.Shoot(11.5f, 5f, 2f));
        Assert.True(Ball_Control_9Ball.pocketed[1]);
        Assert.Equal(1, GUINavegation.score1);
        Assert.Equal(1, GUINavegation.currentplayer); // a ball pocketed on a legal shot: the player goes on

        Table.Place(0, 0f, -3f);
        game.Run(Table.Shoot(-12f, -3f, 2f)); // hits no ball: a foul
        Assert.Equal(2, GUINavegation.currentplayer);
        Assert.True(CameraControl.whitegrabbed); // ball in hand for player 2
        Assert.Contains("\"1\"", game.Run("screen")); // the scoreboard shows player 1's point
    }

    [Fact]
    public void TheLowestBallMustBeHitFirstAndANinePocketedOnAFoulIsRespotted()
    {
        var game = Start9Ball(1, false);
        Table.Clear(9, 1, 9);
        Table.Place(1, -5f, -3f);
        Table.Place(9, 10f, 4.5f);
        Table.Place(0, 8f, 3f);
        game.Run(Table.Shoot(10f, 4.5f, 2f)); // the 9 first, while the 1 is on the table
        Assert.False(Ball_Control_9Ball.pocketed[9]);
        Assert.Equal(GUINavegation.initposition[9], Table.Ball(9).position); // back on its spot
        Assert.Equal(0, GUINavegation.score1);
        Assert.Equal(2, GUINavegation.currentplayer);
    }

    [Fact]
    public void TheNineOnALegalShotWinsAndYesStartsANewRack()
    {
        var game = Start9Ball(1, false);
        Pot(game, 1, 2, 3, 4, 5, 6, 7, 8);
        Assert.Equal(9, Ball_Spin_9Ball.lowestball);
        Table.Place(9, 10f, 4.5f);
        Table.Place(0, 8f, 3f);
        game.Run(Table.Shoot(10f, 4.5f, 2f));
        Assert.True(GUINavegation.messagenabler);
        Assert.Equal(1, GUINavegation.rounds1);
        string screen = game.Run("screen");
        Assert.Contains("Player 1 is the winner.", screen);
        var yes = GUI.LastFrame.Single(s => s.Kind == "button" && s.Text == "Yes").ScreenRect;
        game.Run($"click {yes.x + 10} {yes.y + 10}", "wait 0.5");
        Assert.False(GUINavegation.messagenabler);
        Assert.False(Ball_Control_9Ball.pocketed[9]);
        Assert.Equal(GUINavegation.initposition[9].x, Table.Ball(9).position.x, 0);
    }

    [Fact]
    public void TheComputerPlacesTheCueBallAndShootsOnItsTurn()
    {
        var game = Start9Ball(1, true);
        Table.Clear(9, 1, 9);
        game.Run(Table.Shoot(-12f, 3f, 1f).Take(1).ToArray()); // player 1 misses: ball in hand for the computer
        for (int i = 0; i < 50 && GUINavegation.currentplayer == 1; i++) game.Run("wait 0.2");
        Assert.Equal(2, GUINavegation.currentplayer);
        int shots = GUINavegation.shotcount;
        for (int i = 0; i < 50 && CameraControl.whitegrabbed; i++) game.Run("wait 0.1");
        Assert.False(CameraControl.whitegrabbed); // the computer placed the cue ball
        for (int i = 0; i < 100 && GUINavegation.shotcount == shots; i++) game.Run("wait 0.1");
        Assert.Equal(shots + 1, GUINavegation.shotcount); // and shot
        Assert.Empty(game.Exceptions);
    }

    [Fact]
    public void TheComputerKicksAroundABallInTheWayIntoTheLowestBall()
    {
        var game = Start9Ball(1, true);
        Table.Clear(9, 1, 9);
        Table.Place(0, -6f, 0f);
        Table.Place(9, -1.5f, 0f);
        Table.Place(1, 3f, 0f);
        Table.Ball(0).GetComponent<Ball_Control_9Ball>().kitchenstart = false; // play from where the cue ball lies
        game.Run("wait 0.1");
        int mark = game.Log.Count;
        GUINavegation.currentplayer = 2;
        for (int i = 0; i < 100 && !game.Log.Skip(mark).Any(l => l.StartsWith("[audio] Phrases:")); i++) game.Run("wait 0.1");
        Assert.Contains("[audio] Phrases: Your turn Player 1 at volume 1", game.Log.Skip(mark)); // a legal shot, not a foul
        Assert.Empty(game.Exceptions);
    }
}
