using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scene through its commands, as a user types them.</summary>
public abstract class GameTest
{
    protected static GameManager Game => GameManager.ins;

    /// <summary>Runs the commands and returns what the program printed.</summary>
    protected static string Run(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (string command in commands)
                if (!Host.Execute(command))
                    break;
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>A fresh start, past the loading screen, at the main menu.</summary>
    protected static void Start(int seed = 1)
    {
        Scene.Load();
        UnityEngine.Random.InitState(seed);
        Run("wait 5.1");
    }

    /// <summary>From a fresh start, a game of the given mode and difficulty.</summary>
    protected static string NewGame(string mode = "RunThrough", string difficulty = "Easy", int seed = 1, bool paid = false)
    {
        Start(seed);
        if (paid)
            Pay();
        return Run("click NewGame", "wait 0.1", "click " + mode, "wait 0.1", "click " + difficulty, "wait 0.1");
    }

    /// <summary>Test code alone makes the game paid: the store's answer to a successful purchase.</summary>
    protected static void Pay() => AndroidInAppPurchaseManager.ActionProductPurchased(new BillingResult(true));

    /// <summary>Replaces the level with one open square room on tiles 2..side+1, without pieces or
    /// stairs, puts the player on (x, y) and zooms out so that the whole room is on screen.</summary>
    protected static void OpenRoom(int x, int y, int side = 9, int teleportProbability = -1)
    {
        Game.DestroyMapAndEnemies();
        Game.bm.GenerateLevel(new LevelData(Game.menuGameMode.gameMode, Game.menuDifficulty.difficultyLevel,
            1, 1, side, side + 1, 0, 0, 1, 1, teleportProbability, false));
        Game.player.FastMove(new MapCoordinates(x, y), true);
        Game.bm.arrowTarget = null;
        Run("scroll -1", "wait 0.1");
    }

    /// <summary>A piece made from the prefab as the board makes one, then moved to (x, y).</summary>
    protected static Enemy Place(GameObject prefab, int x, int y)
    {
        List<GameObject> before = Game.bm.GetEnemies();
        Game.bm.GenerateEnemyAtRandomPosition(prefab, Game.em.transform, false);
        Enemy piece = Game.bm.GetEnemies().Except(before).Single().GetComponent<Enemy>();
        MapCoordinates at = new MapCoordinates(x, y);
        Game.bm.MoveEnemy(piece, piece.currentMapCoordinates, at);
        piece.FastMove(at, false);
        return piece;
    }

    /// <summary>Takes the floor tile at (x, y) away, leaving a void.</summary>
    protected static void Void(int x, int y)
    {
        UnityEngine.Object.Destroy(Engine.Objects.Single(o => o.GetComponent<Tile>() != null
            && o.transform.position.x == x && o.transform.position.y == y));
        Run("wait 0.04");
    }

    protected static void RemovePieces()
    {
        foreach (GameObject piece in Game.bm.GetEnemies())
            Game.bm.DestroyEnemyAt(piece.GetComponent<Enemy>().currentMapCoordinates);
    }

    /// <summary>Taps (x, y) and waits for the player's and the pieces' moves.</summary>
    protected static string Move(int x, int y) => Run($"tap {x} {y}", "wait 1");

    /// <summary>Puts the player beside the exit, clears the pieces and steps onto it.</summary>
    protected static string StepOntoExit()
    {
        RemovePieces();
        Vector3 exit = Tagged("LevelExit").transform.position;
        Game.player.FastMove(FreeBeside((int)exit.x, (int)exit.y), true);
        return Move((int)exit.x, (int)exit.y);
    }

    /// <summary>A floor tile without an item next to (x, y).</summary>
    protected static MapCoordinates FreeBeside(int x, int y) => new[] { (1, 0), (-1, 0), (0, 1), (0, -1) }
        .Select(d => new MapCoordinates(x + d.Item1, y + d.Item2)).First(c => !Game.bm.IsBlocked(c) && !Game.bm.IsOverItem(c));

    protected static string EatBeside(GameObject prefab)
    {
        Place(prefab, PlayerAt.x + 1, PlayerAt.y);
        return Move(PlayerAt.x + 1, PlayerAt.y);
    }

    /// <summary>An open room with the king beside the player, eaten: the game is won.</summary>
    protected static string Win()
    {
        OpenRoom(4, 4);
        return EatBeside(Game.em.kingPrefab);
    }

    protected static MapCoordinates PlayerAt => Game.player.currentMapCoordinates;

    protected static GameObject Tagged(string tag) => Engine.Objects.FirstOrDefault(o => o.CompareTag(tag) && o.activeInHierarchy);

    protected static Dictionary<string, int> Achievements => GooglePlayManager.Instance.achievements;
}
