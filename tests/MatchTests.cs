using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests
{
    [Fact]
    public void TwoRacersPlayARoundToTheFinalLeaderboard()
    {
        Play.StartMatch(2);
        Play.ToLap();
        Play.Drive(() => Play.Screen().Contains("playerActionText"), 30);
        Console.WriteLine(Play.Screen());
        Play.Click("Next");
        Engine.Run(0.2f);
        Console.WriteLine(Play.Screen());
        Play.Click("Ready");
        Console.WriteLine(Commands.Tree());
        Play.Until(() => !Play.Screen().Contains("countDownText"), 5);
        Engine.Run(1);
        Console.WriteLine(Commands.Tree());
        Play.Until(() => Play.Screen().Contains("playerActionText"), 30);
        Console.WriteLine(Play.Screen());
        Play.Click("Next");
        Engine.Run(0.2f);
        Console.WriteLine(Play.Screen());
        Commands.Press("Escape");
        Console.WriteLine(Play.Screen());
        Play.Click("Give up");
        Console.WriteLine(Play.Screen());
        Console.WriteLine(Commands.Tree());
        Play.Click("Next race");
        Engine.Run(3);
        Console.WriteLine(Play.Screen());
    }
}
