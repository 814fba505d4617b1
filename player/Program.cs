using System;
using UnityEngine;

/// <summary>
/// Starts the game as the Unity player would and reads one command a line from standard input.
/// Options: --prefs FILE (PlayerPrefs file), --seed N (Random.InitState), --verbose.
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        string prefs = "PlayerPrefs.json";
        int? seed = null;
        bool verbose = false;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--prefs":
                    prefs = args[++i];
                    break;
                case "--seed":
                    seed = int.Parse(args[++i]);
                    break;
                case "--verbose":
                    verbose = true;
                    break;
                default:
                    Console.Error.WriteLine("usage: Player [--prefs FILE] [--seed N] [--verbose]");
                    return 2;
            }
        }
        GamePlayer player = new GamePlayer(prefs, seed, verbose);
        player.Start();
        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
            player.Execute(line);
        }
        if (EngineLoop.QuitRequested)
        {
            Console.WriteLine("Application quit.");
        }
        return 0;
    }
}
