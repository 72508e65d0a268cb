using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as a player does, through the example's scenes, clicks and keys.
/// </summary>
public static class Play
{
    public static void Start(string scene, int seed = 3, params string[] timeTrialPlayers)
    {
        Engine.Reset();
        UnityEngine.Random.InitState(seed);
        PlayerDataHandler.ClearPlayers();
        foreach (string player in timeTrialPlayers) PlayerDataHandler.AddPlayer(player);
        Scenes.Start(scene);
    }

    public static void Click(string button) => Assert.Equal("", Commands.Click(button));

    public static string Screen() => Commands.Show();

    /// <summary>The texts of a screen's leaderboard rows, in order.</summary>
    public static string[] Rows(string screen) => Screen().Split('\n')
        .Where(l => l.Contains(screen + "/leaderboardPanel")).Select(l => l.Split(": ")[1].Trim()).ToArray();

    public static T Find<T>() where T : class =>
        Engine.LiveObjects().Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);

    public static IEnumerable<T> FindAll<T>() where T : class =>
        Engine.LiveObjects().Select(go => go.GetComponent<T>()).Where(c => c != null);

    /// <summary>From the main menu to the map confirmation of a match of the given size.</summary>
    public static void StartMatch(int players, int seed = 3)
    {
        Start("MainMenu", seed);
        Click("Play");
        for (int i = 2; i < players; i++) Click("+");
        Click("OK");
        Click("Start");
        Until(() => Screen().Contains("Confirm"), 20);
    }

    /// <summary>From the map confirmation through placement, with what place does, and the ready
    /// screen to a running lap.</summary>
    public static void ToLap(Action place = null)
    {
        Click("Confirm");
        place?.Invoke();
        Click("Done");
        Engine.Run(1.1f);
        Click("Ready");
        Until(() => !Screen().Contains("countDownText"), 5);
    }

    /// <summary>Moves the placement cursor forward that many frames, picks the module that many
    /// presses of E further on, and places it.</summary>
    public static void Place(int framesForward, int nextPresses)
    {
        for (int i = 0; i < nextPresses; i++) Tap("E");
        Commands.Hold("W", framesForward / (float)Engine.FramesPerSecond);
        Tap("Enter");
    }

    public static void Tap(string key)
    {
        Commands.Press(key);
        Commands.Release(key);
    }

    public static void Until(Func<bool> done, float seconds)
    {
        for (int frames = 0; !done(); frames++)
        {
            Assert.True(frames < seconds * Engine.FramesPerSecond, "timed out");
            Engine.Frame();
        }
        Assert.Empty(Engine.exceptions);
    }

    /// <summary>The points along the road in driving order: each chunk's Path points, then the finish;
    /// around checkpoints, eight units to the side of their triggers.</summary>
    public static List<Vector3> Road(bool aroundCheckpoints = false)
    {
        var points = new List<Vector3>();
        foreach (Transform chunk in Find<TrackGenerator>().transform)
        {
            if (chunk.GetComponent<ChunkInfo>() == null) continue;
            Vector3 side = aroundCheckpoints && chunk.Find("CheckpointTrigger") != null ? chunk.rotation * new Vector3(8, 0, 0) : Vector3.zero;
            for (Transform p = chunk.Find("Path"); p != null; p = p.Find("Path")) points.Add(p.position + side);
            if (chunk.Find("FinishTrigger") != null) points.Add(chunk.Find("FinishTrigger").position);
        }
        return points;
    }

    /// <summary>Holds W and steers with A and D towards the next point of the road until done.</summary>
    public static void Drive(Func<bool> done, float seconds, bool aroundCheckpoints = false)
    {
        List<Vector3> road = Road(aroundCheckpoints);
        Vector3 start = Find<ArcadeCarController>().transform.position;
        int next = road.IndexOf(road.OrderBy(p => Vector3.Distance(Flat(start), p)).First());
        InputSystem.SetKey("w", true);
        Until(() =>
        {
            Transform car = Find<ArcadeCarController>().transform;
            while (next < road.Count - 1 && Vector3.Distance(Flat(car.position), road[next]) < 6) next++;
            Vector3 to = road[next] - car.position;
            float angle = (float)((Math.Atan2(to.x, to.z) - Math.Atan2(car.forward.x, car.forward.z)) * 180 / Math.PI);
            angle = (angle + 540) % 360 - 180;
            InputSystem.SetKey("d", angle > 3);
            InputSystem.SetKey("a", angle < -3);
            return done();
        }, seconds);
        foreach (string key in new[] { "w", "a", "d" }) InputSystem.SetKey(key, false);
    }

    static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);
}
