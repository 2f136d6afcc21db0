/*
 * Checks the maze game with xUnit by stepping the engine frame by frame. xUnit makes a new
 * instance for each test, whose constructor rebuilds the Maze scene, and Press holds a key for one
 * frame before waiting a number of 0.02 s frames. Positions follow Program's grid: start (-6, 2),
 * Black cell (-4, 2), junction (-3, 2), WinArea (0, 2) and LoseArea (-3, -1).
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static, so every test stays in this one class.
public class MazeTests
{
    const float Frame = Program.Frame;
    /// <summary>
    /// These read Program's static fields on every use, so after a scene reload they return the
    /// rebuilt objects.
    /// </summary>
    static GameController game => Program.game;
    static PlayerController player => Program.player;
    static Vector3 position => player.transform.position;
    /// <summary>
    /// Gives 0 when the parameter was never set; the tests expect 1 after W, 2 after A or D, and 0
    /// once the player stops.
    /// </summary>
    static int direction => player.GetComponent<Animator>().GetInteger("Direction");

    /// <summary>
    /// Load clears objects, coroutines and contacts but not the engine clock, so every test begins
    /// with new scripts whose Start has not yet run.
    /// </summary>
    public MazeTests() => Engine.Load("Maze", Program.Build);

    static void Press(KeyCode key, float thenWait = 0)
    {
        Engine.Step(Frame, key);
        Program.Wait(thenWait);
    }

    // The first frame puts the player on the start junction; from there it walks to the next one.
    static void ToJunction()
    {
        Engine.Step(Frame);
        Press(KeyCode.D, 1);
    }

    [Fact]
    public void StartGameTellsTheStoryThenShowsTheMapWithThePlayerAtTheStart()
    {
        game.startGame();
        Program.Wait(0.2f);
        Assert.False(game.start.activeSelf);
        // After 10 + 1 + 85 frames, about 1.92 s from startGame, story1 shows. story2 must follow
        // within 5 frames, story3 3 s later and the map 2 s after that, with the player still at
        // the start despite the D.
        Press(KeyCode.D, 1.7f);
        Assert.True(game.story1.activeSelf);
        Program.Wait(0.1f);
        Assert.True(game.story2.activeSelf && !game.story1.activeSelf);
        Program.Wait(3);
        Assert.True(game.story3.activeSelf && !game.story2.activeSelf);
        Program.Wait(2);
        Assert.True(game.mapMenu.activeSelf && !game.story3.activeSelf);
        Assert.Equal(new Vector3(-6, 2, 0), position);
    }

    [Fact]
    public void EscapeAndTheButtonsToggleTheMapOnceTheStoryIsOver()
    {
        game.startGame();
        Press(KeyCode.Escape, 7.1f);
        Assert.False(game.resumeMenu.activeSelf);
        Press(KeyCode.Escape);
        Assert.True(game.resumeMenu.activeSelf && game.story2.activeSelf && !game.mapMenu.activeSelf);
        Press(KeyCode.Escape);
        Assert.True(game.mapMenu.activeSelf && !game.resumeMenu.activeSelf && !game.story2.activeSelf);
        game.showMap();
        Assert.True(game.resumeMenu.activeSelf);
        Press(KeyCode.Escape);
        Assert.True(game.mapMenu.activeSelf && !game.resumeMenu.activeSelf);
    }

    [Fact]
    public void StartMenuRebuildsTheSceneAtTheEndOfTheFrame()
    {
        var old = game;
        game.startGame();
        ToJunction();
        old.startMenu();
        // startMenu only marks the scene as pending, so Build runs again, replacing game, at the
        // end of the next frame.
        Assert.Same(old, game);
        Engine.Step(Frame);
        Assert.NotSame(old, game);
        Assert.Equal(new Vector3(-6, 2, 0), position);
        Program.Wait(7.1f);
        Assert.True(game.start.activeSelf && !game.story1.activeSelf && !game.mapMenu.activeSelf);
    }

    [Fact]
    public void ExitGameLogsAndEndsTheExample()
    {
        var output = new StringWriter();
        Console.SetOut(output);
        // Main rebuilds the scene and handles exitGame, printing the log line and one status line,
        // then stops before reading D.
        Console.SetIn(new StringReader("exitGame\nD\n"));
        Program.Main();
        var lines = output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal("me salgo", lines[0]);
        Assert.Equal(2, lines.Length);
    }

    [Fact]
    public void AtTheStartOnlyTheWayRightIsOpen()
    {
        Engine.Step(Frame);
        Assert.True(player.rightArrow.activeSelf);
        Assert.False(player.upArrow.activeSelf || player.downArrow.activeSelf || player.leftArrow.activeSelf);
        Press(KeyCode.W);
        Press(KeyCode.A);
        Press(KeyCode.S, 0.2f);
        Assert.Equal(new Vector3(-6, 2, 0), position);
    }

    [Fact]
    public void EachKeySetsItsWalkAndAnotherKeyWhileWalkingIsIgnored()
    {
        player.transform.position = new Vector3(-3, 0, 0); // in the corridor, where up and down are open
        Press(KeyCode.W);
        Assert.Equal(1, direction);
        Press(KeyCode.S);
        Assert.True(direction == 1 && position.y > 0.1f);
        Program.Wait(1);
        Press(KeyCode.A);
        // A sets flipX and D clears it, while direction stays 2 because a walk is already under
        // way.
        Assert.True(direction == 2 && player.GetComponent<SpriteRenderer>().flipX);
        Assert.False(player.rightArrow.activeSelf || player.leftArrow.activeSelf || player.downArrow.activeSelf);
        Program.Wait(1.2f);
        Press(KeyCode.D);
        Assert.True(direction == 2 && !player.GetComponent<SpriteRenderer>().flipX);
    }

    [Fact]
    public void ThePlayerStopsOnTheJunctionAndItsOpenWaysShow()
    {
        ToJunction();
        Assert.Equal(new Vector3(-3, 2, 0), position);
        Assert.Equal(0, direction);
        Assert.True(player.downArrow.activeSelf && player.leftArrow.activeSelf && player.rightArrow.activeSelf);
        Assert.False(player.upArrow.activeSelf);
    }

    [Fact]
    public void WinAreaSlowsThePlayerHidesTheDarkAndShowsWinLater()
    {
        ToJunction();
        Press(KeyCode.D, 0.6f);
        // Walking right from the junction reaches WinArea within 0.6 s, where speed drops to 1,
        // and the win screen appears only about 2 s later.
        Assert.Equal(1, player.speed);
        Assert.False(player.black.activeSelf || game.win.activeSelf);
        Program.Wait(2);
        Assert.True(game.win.activeSelf);
        Assert.False(player.tear.activeSelf || game.lose.activeSelf);
    }

    [Fact]
    public void LoseAreaShowsTheTearThenLoseLater()
    {
        ToJunction();
        Press(KeyCode.S, 0.6f);
        Assert.True(player.tear.activeSelf && !game.lose.activeSelf);
        Assert.Equal(-3, position.x);
        Program.Wait(2);
        Assert.True(game.lose.activeSelf && !game.win.activeSelf);
    }

    [Fact]
    public void EachCrossingOfTheDarkZoneTogglesTheDark()
    {
        var dark = player.black.GetComponent<Animator>();
        ToJunction();
        // The Black cell lies between the start and the junction, so walking there crosses it once
        // and sets bBlack, and walking back left crosses it again and clears it.
        Assert.True(dark.GetBool("bBlack"));
        Press(KeyCode.A, 1.2f);
        Assert.False(dark.GetBool("bBlack"));
    }

    [Fact]
    public void TheCameraEasesTowardThePlayerInFrontOfTheScene()
    {
        Engine.Step(Frame);
        // These numbers are 0.04 of the way from (0, 0) to the player at (-6, 2), where 0.04 is
        // speed 2 times the 0.02 s frame, with z kept at -10.
        Assert.Equal("(-0.24, 0.08, -10.00)", Program.camera.transform.position.ToString());
    }

    [Fact]
    public void IntersectionsLogCollisionsButNotTriggers()
    {
        var log = new StringWriter();
        Console.SetOut(log);
        Engine.Step(Frame);
        // The first frame's only contact is the player with the start cell, a trigger, and it logs
        // nothing.
        Assert.Equal("", log.ToString());
        var box = new GameObject("box");
        box.transform.position = new Vector3(-6, 2, 0);
        box.AddComponent<Collider2D>().size = new Vector2(0.2f, 0.2f);
        box.AddComponent<IntersectionController>();
        Engine.Step(Frame);
        // The new box is solid, so with the player it makes the first contact of two solid boxes;
        // its overlap with the start cell is a trigger contact.
        Assert.Equal(new[] { "Player", "AAA" }, log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }
}
