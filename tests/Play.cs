using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game keeps its state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game in-process through the UnityPlayer's scene and commands.
/// </summary>
public static class Play {
    static StringWriter errors = new StringWriter();

    /// <summary>
    /// A fresh start of the player: the game's statics as at launch, a new scene, three frames.
    /// </summary>
    public static void Start(string prefsFile = null) {
        StartGame.Player1 = new Player();
        Portals.FoundPortals = new bool[7];
        Portals.Lvl = 0;
        Portals.Chaos = false;
        GuiInterface.CurrentTab = "Character";
        CharacterSetup.Self = new CharacterSetup();
        while (!DialogBox.Check()) DialogBox.Dequeue();
        ActionMenu.ActionMenu0.Enable = false;
        Engine.Reset();
        if (prefsFile != null) Engine.PrefsFile = prefsFile;
        errors = new StringWriter();
        Console.SetError(errors);
        UnityEngine.Random.seed = 1;
        Commands.Start();
        Run("frames 3");
    }

    public static string Run(params string[] lines) {
        StringWriter output = new StringWriter();
        foreach (string line in lines) Commands.Run(line, output);
        return output.ToString();
    }

    public static string Show() {
        return Run("show");
    }

    /// <summary>
    /// A new game in the first slot, up to the first battle on Lvl0.
    /// </summary>
    public static void NewGame(string mode = "normal") {
        Start();
        Run("click new game", "click " + mode, "click ok", "wait 2");
    }

    /// <summary>
    /// A new game taken home to the town, with the given gold.
    /// </summary>
    public static void Town(int gold = 200) {
        NewGame();
        Lobby.self.CurrentLocation.Stop();
        StartGame.Player1.Gold = gold;
        Run("frames 2");
    }

    /// <summary>
    /// Waits for the hero's turn and for the camera to settle on the hero.
    /// </summary>
    public static void MyTurn() {
        for (int i = 0; i < 600 && !StartGame.Player1.YouTurn; i++) Run("frames 3");
        Assert.True(StartGame.Player1.YouTurn);
        Run("wait 2");
    }

    public static string Hex(Vector2i cell) {
        return Run("hex " + cell.x + " " + cell.y, "show");
    }

    /// <summary>
    /// On the hero's turn every enemy falls, and the hero's defending ends the battle; eachFrame
    /// runs after each of the two seconds' frames that follow.
    /// </summary>
    public static void WinAtOnce(Action eachFrame = null) {
        MyTurn();
        Location here = Lobby.self.CurrentLocation;
        foreach (Location.VisualPlayer foe in here.Players.Values.Where(v => v.Team == 2)) {
            foe.Player.HP = 0;
            foe.die = true;
            here.PathFindRemoveObstacle(foe.Coord);
        }
        Location.VisualPlayer hero = here.GetPlayer();
        Run("hex " + hero.Coord.x + " " + (hero.Coord.y + 1), "click defend");
        for (int i = 0; i < 60; i++) {
            Run("frames 1");
            if (eachFrame != null) eachFrame();
        }
        Assert.Equal(Player.BasicStatus.AfterBattle, StartGame.Player1.Status);
    }

    /// <summary>
    /// What scripts printed on standard error since the start: an exception there fails the job.
    /// </summary>
    public static string Errors {
        get { return errors.ToString(); }
    }

    public static string TempFile() {
        return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
    }
}
