// Does the Unity editor's and engine's part: builds the maze scene in code, wiring the scripts'
// public fields as the editor would, then runs frames of 0.02 s on the lines typed to it.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Program.Frame is the fixed step in seconds that Wait, Main and the tests all use.
/// </summary>
public static class Program
{
    public const float Frame = 0.02f;
    public static GameController game;
    public static PlayerController player;
    public static GameObject camera;
    static GameObject[] listed;

    // One character a cell, one unit apart; the top row is at y = 3 and the first column at x = -7.
    static readonly string[] maze =
    {
        "#########",
        "#S.B+..W#",
        "####.####",
        "####.####",
        "####L####",
        "#########",
    };

    /// <summary>
    /// GameObject's constructor adds the object to the engine's object list, so it joins the
    /// current scene. With shown false it starts inactive, so its scripts get neither Start nor
    /// Update until it is shown.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, bool shown = true)
    {
        var o = new GameObject(name);
        o.transform.position = new Vector3(x, y, 0);
        o.SetActive(shown);
        return o;
    }

    /// <summary>
    /// Adds a square box of side size, centred on the object. A contact where either box is a
    /// trigger sends OnTriggerEnter2D, and a contact of two solid boxes sends OnCollisionEnter2D.
    /// </summary>
    static void Box(GameObject o, float size, bool trigger)
    {
        var c = o.AddComponent<Collider2D>();
        c.size = new Vector2(size, size);
        c.isTrigger = trigger;
    }

    public static void Build()
    {
        // Row r and column c put a cell's centre at (c - 7, 3 - r). For example, the W in row 1,
        // column 7 lands at (0, 2), named WinArea and tagged Intersection. S, +, W and L all
        // become small Intersection triggers, B a unit trigger tagged Black, # a solid wall, and
        // dots stay empty corridor.
        for (int row = 0; row < maze.Length; row++)
            for (int column = 0; column < maze[row].Length; column++)
            {
                char cell = maze[row][column];
                if (cell == '.') continue;
                string tag = cell == '#' ? "Wall" : cell == 'B' ? "Black" : "Intersection";
                var o = Make(cell == 'W' ? "WinArea" : cell == 'L' ? "LoseArea" : tag, column - 7, 3 - row);
                o.tag = tag;
                // Only walls are solid. A 0.2 junction box overlaps the 0.5 player box only while
                // their centres are less than 0.35 apart on both axes.
                Box(o, tag == "Intersection" ? 0.2f : 1, cell != '#');
                // Only walls get this layer, so a mask of the Wall layer finds walls alone.
                if (cell == '#') o.layer = LayerMask.NameToLayer("Wall");
                if (tag == "Intersection") o.AddComponent<IntersectionController>();
            }
        // The player starts on the S cell at (-6, 2), so the very first frame already overlaps
        // that junction.
        var p = Make("player", -6, 2);
        p.tag = "Player";
        Box(p, 0.5f, false);
        p.AddComponent<Animator>();
        p.AddComponent<SpriteRenderer>();
        player = p.AddComponent<PlayerController>();
        player.speed = 5;
        player.upArrow = Make("upArrow");
        player.downArrow = Make("downArrow");
        player.rightArrow = Make("rightArrow");
        player.leftArrow = Make("leftArrow");
        player.tear = Make("tear", shown: false);
        player.black = Make("black");
        player.black.AddComponent<Animator>();

        game = Make("game").AddComponent<GameController>();
        game.player = p;
        game.start = Make("start");
        game.story1 = Make("story1", shown: false);
        game.story2 = Make("story2", shown: false);
        game.story3 = Make("story3", shown: false);
        game.mapMenu = Make("mapMenu", shown: false);
        game.resumeMenu = Make("resumeMenu", shown: false);
        // win and lose are single objects shared by the game and the player, so either script can
        // show them.
        game.win = player.win = Make("win", shown: false);
        game.lose = player.lose = Make("lose", shown: false);

        camera = Make("camera");
        camera.transform.position = new Vector3(0, 0, -10);
        var follow = camera.AddComponent<CameraController>();
        follow.speed = 2;
        follow.player = p;

        listed = new[] { game.start, game.story1, game.story2, game.story3, game.mapMenu, game.resumeMenu, game.win,
            game.lose, player.upArrow, player.downArrow, player.rightArrow, player.leftArrow, player.tear, player.black };
    }

    public static void Wait(float seconds)
    {
        // Runs the nearest whole number of frames: 1.7 s gives 85 frames, while zero or negative
        // time gives none. Math.Round rounds halves to even, so 0.01 s also runs no frame.
        for (int i = 0; i < Math.Round(seconds / Frame); i++) Engine.Step(Frame);
    }

    public static void Main()
    {
        bool quit = false;
        // Application.Quit raises quitting, which ends the loop once the current line's status has
        // been printed.
        Application.quitting += () => quit = true;
        // Registering Build under the scene's name lets a later LoadScene of Maze rebuild the
        // scene, which reassigns game, player and camera.
        Engine.Load("Maze", Build);
        string[] buttons = { "startGame", "showMap", "hideMap", "startMenu", "exitGame" };
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Numbers are tried first, so 2 is a wait and never a KeyCode. Key names match
            // case-sensitively and are held for that one frame only.
            if (float.TryParse(line, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Wait(seconds);
            else if (Enum.TryParse(line, out KeyCode key)) Engine.Step(Frame, key);
            else if (buttons.Contains(line))
            {
                // The line names a public GameController method, which is invoked on the current
                // game. One frame then runs so its effects appear in the status line.
                typeof(GameController).GetMethod(line).Invoke(game, null);
                Engine.Step(Frame);
            }
            else Console.WriteLine("unknown: " + line);
            Console.WriteLine($"player {player.transform.position} camera {camera.transform.position} shown: " +
                string.Join(" ", listed.Where(o => o.activeSelf).Select(o => o.name)) +
                " bBlack: " + player.black.GetComponent<Animator>().GetBool("bBlack"));
        }
    }
}
