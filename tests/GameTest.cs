using System;
using System.IO;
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
    protected static string NewGame(string mode = "RunThrough", string difficulty = "Easy", int seed = 1)
    {
        Start(seed);
        return Run("click NewGame", "wait 0.1", "click " + mode, "wait 0.1", "click " + difficulty, "wait 0.1");
    }
}
