using System;
using UnityEngine;

/// <summary>
/// Plays the engine's part: builds the scenes, runs the frames and takes the player's commands from
/// standard input. Usage: dotnet run --project example [-- --scene NAME] [--seed N]
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string scene = "MainMenu";
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--scene") scene = args[i + 1];
            if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[i + 1]));
        }
        Scenes.Start(scene);
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            string output = Commands.Execute(line);
            if (output != "") Console.WriteLine(output.TrimEnd());
        }
    }
}
