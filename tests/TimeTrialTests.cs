/*
 * Plays the race scenes through the Play and Engine helpers and checks the on-screen text, the
 * scene names and the stored player data. The first test follows one time trial for two players:
 * the countdown, the lap timer, the saved best time and splits, the hand-over to the next player,
 * then the result page and the menu. The second test shortens the game timer and expects the track
 * scene to reload when it reaches zero. The third test captures console output while the track is
 * generated, then checks that one vertex marker sits on each mesh vertex.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TimeTrialTests
{
    [Fact]
    public void ATimeTrialCountsDownTimesTheLapAndHandsOnToTheNextPlayer()
    {
        Play.Start("TrackGenerator", 4, "Ann", "Bob");
        Assert.Contains("RaceStart: GET READY Ann | 5", Play.Screen());
        // Four seconds take the countdown from 5 to 1, and the lap timer must still be hidden.
        Engine.Run(4);
        Assert.Contains("RaceStart: GET READY Ann | 1", Play.Screen());
        Assert.DoesNotContain("RacingTime", Play.Screen());
        // The timer must appear within one more second, once the countdown ends.
        Play.Until(() => Play.Screen().Contains("RacingTime: TIME:"), 1);

        Play.Drive(() => Play.Screen().Contains("RaceFinished"), 40);
        float time = RacingUI.RacingTime;
        Engine.Run(1);
        // A further second must not change the time, so the clock stops at the finish.
        Assert.Equal(time, RacingUI.RacingTime);
        Assert.DoesNotContain("RacingTime", Play.Screen());
        Assert.Contains($"RaceFinished: \t{Converter.FloatTimeToString(time)}\t | <size=40>Bob is up next!", Play.Screen());

        PlayerDataHandler.PlayerInfo ann = PlayerDataHandler.GetPlayerList()[0];
        Assert.Equal(time, ann.BestTime);
        // Ann gets one split per checkpoint trigger, and the splits rise in order below the lap
        // time, which needs at least two checkpoints.
        Assert.Equal(Play.FindAll<TrackCheckpointTrigger>().Count(), ann.splits.Count);
        Assert.True(ann.splits[0] < ann.splits[1] && ann.splits[1] < time);

        Play.Tap("Space");
        Assert.Equal("TrackGenerator", SceneManager.GetActiveScene().name);
        Assert.Contains("RaceStart: GET READY Bob | 5", Play.Screen());
        // 5.1 seconds cover Bob's five-second countdown before he drives.
        Engine.Run(5.1f);
        Play.Drive(() => Play.Screen().Contains("RaceFinished"), 40);
        Play.Tap("Space");
        Assert.Equal("ResultPage", SceneManager.GetActiveScene().name);
        Play.Click("Menu");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheGameTimerReloadsTheTrackAtZero()
    {
        Engine.Reset();
        PlayerDataHandler.ClearPlayers();
        Scenes.Register();
        SceneManager.LoadScene("TrackGenerator");
        Engine.Frame();
        Conterdown timer = Play.Find<Conterdown>();
        // With 2 seconds left, 1.1 s shows 0:02, one more second shows 0:01, and the next second
        // reaches zero.
        timer.CountDownTime = 2;
        Engine.Run(1.1f);
        Assert.Contains("GameTimer: 0:02", Play.Screen());
        Engine.Run(1);
        Assert.Contains("GameTimer: 0:01", Play.Screen());
        Engine.Run(1);
        // Unity's overloaded == treats a destroyed component as null, so the old timer is gone
        // while the reloaded scene has a new one.
        Assert.True(timer == null);
        Assert.Equal("TrackGenerator", SceneManager.GetActiveScene().name);
        Assert.NotNull(Play.Find<Conterdown>());
    }

    [Fact]
    public void DebugHelpersMarkMeshVerticesAndLogOverlapsWithChunks()
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Play.Start("TrackGenerator");
            Assert.Contains("collision", log.ToString());
            Play.Until(() => Play.Find<PathCreation.PathCreator>().path != null, 10);
            Engine.Frame();
            // Clearing the log keeps only the messages from after the path exists, which must
            // report no collision.
            log.GetStringBuilder().Clear();
            Engine.Run(1);
            Assert.DoesNotContain("collision", log.ToString());
        }
        finally
        {
            Console.SetOut(console);
        }
        Vector3[] vertices = GameObject.Find("CurveTest").GetComponent<MeshFilter>().mesh.vertices;
        Vector3[] markers = Engine.LiveObjects().Where(go => go.name == "VertexMarker(Clone)").Select(go => go.transform.position).ToArray();
        // Markers must match the vertices one for one and in the same order.
        Assert.Equal(vertices, markers);
    }
}
