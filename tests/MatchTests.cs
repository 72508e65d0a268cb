/*
 * Plays whole matches from the main menu through map generation, module placement, the ready
 * countdown and laps, then eliminations and back to the menu. Every check reads either live
 * objects or Play.Screen, whose lines have the form "path/name: text", so most assertions are
 * substring matches on those lines. Matches use the default seed 3 unless given. Each test depends
 * on the order of screens: Confirm, placement, Done, about a second's wait, Ready, countdown, lap,
 * then Next or the Escape menu.
 */
using System.Linq;
using PathCreation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class MatchTests
{
    [Fact]
    public void StartingAMatchKeepsTheManagerAndGeneratesTheTrack()
    {
        Play.Start("MainMenu");
        Play.Click("Play");
        Play.Click("OK");
        Play.Click("Start");

        // Start loads the Game scene and unloads MainMenu.
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Null(GameObject.Find("MainMenu"));
        // The manager and event system live in DontDestroyOnLoad, so they outlast the scene
        // change.
        Assert.Equal("DontDestroyOnLoad", Play.Find<MatchManager>().gameObject.scene.name);
        Assert.Equal("DontDestroyOnLoad", Play.Find<EventSystem>().gameObject.scene.name);
        // The generating message is already on screen as soon as Start is clicked, before any
        // frame has run.
        Assert.Contains("mapGeneratingText: Generating map...", Play.Screen());
        Assert.NotNull(Play.Find<TrackGenerator>());
    }

    [Fact]
    public void ObstaclesArePlacedWithACursorClampedToTheTrack()
    {
        Play.StartMatch(2);
        Play.Click("Confirm");
        // Red places first, and the first module offered is Stop.
        Assert.Contains("placePlayerText: Red", Play.Screen());
        Assert.Contains("currentEffectText: Stop", Play.Screen());

        // positionWithoutOffset follows the path; positionWithOffset is its sideways-shifted child
        // that the placed module copies.
        var placer = Play.Find<PlaceOnTrackPathGizmo>();
        VertexPath path = placer.GetComponent<PathCreator>().path;
        Transform along = placer.positionWithoutOffset.transform;
        Commands.Hold("S", 0.5f);
        Commands.Hold("W", 0.1f);
        // Backing up then stepping forward leaves the cursor exactly 6 along the path; the mirror
        // moves below leave it 6 before the end.
        Assert.Equal(path.GetPointAtDistance(6, EndOfPathInstruction.Stop), along.position);
        Commands.Hold("W", 10);
        Commands.Hold("S", 0.1f);
        Assert.Equal(path.GetPointAtDistance(path.length - 6, EndOfPathInstruction.Stop), along.position);

        // Half the track's width is 4 and the module is 2 wide, so the cursor stays within 3.
        Commands.Hold("D", 1);
        Assert.Equal(3f, placer.positionWithOffset.transform.localPosition.x, 3);
        Commands.Hold("A", 2);
        Assert.Equal(-3f, placer.positionWithOffset.transform.localPosition.x, 3);

        // Q and E step the module list like Previous and Next: from Stop, Q shows Wall, E returns
        // to Stop, and Next shows Boost.
        Play.Tap("Q");
        Assert.Contains("currentEffectText: Wall", Play.Screen());
        Play.Tap("E");
        Play.Click("Next");
        Assert.Contains("currentEffectText: Boost", Play.Screen());
        Play.Click("Previous");
        Assert.Contains("currentEffectText: Stop", Play.Screen());

        Play.Tap("Enter");
        EffectModule placed = Play.FindAll<EffectModule>().Single(m => m.transform.parent == null);
        // Enter instantiates the shown module as a clone, at the shifted cursor's position.
        Assert.Equal("Stop(Clone)", placed.name);
        Assert.Equal(placer.positionWithOffset.transform.position, placed.transform.position);

        Play.Click("Done");
        // Done removes the placer and paints the car in the current racer's colour, red for Red.
        Assert.Null(Play.Find<PlaceOnTrackPathGizmo>());
        Assert.Equal(new Color(1, 0, 0), Play.Find<CarVisuals>().carMesh.materials[0].color);
        Assert.Contains("HUD/scoreText: 0:00.000", Play.Screen());
        // The ready screen appears between 0.9 and 1.1 seconds after Done.
        Engine.Run(0.9f);
        Assert.DoesNotContain("readyText", Play.Screen());
        Engine.Run(0.2f);
        Assert.Contains("Ready/readyText: Red", Play.Screen());
    }

    [Fact]
    public void ReadyCountsDownThenTheLapStartsAgainstTheOthersGhosts()
    {
        Play.StartMatch(2);
        Play.Click("Confirm");
        Play.Click("Done");
        Engine.Run(1.1f);
        Assert.Contains("Ready/triesLeftText: You have 3 tries left.", Play.Screen());
        Play.Click("Ready");
        Assert.Contains("countDownText: 3", Play.Screen());
        Commands.Hold("W", 1);
        Assert.Contains("countDownText: 2", Play.Screen());
        // Holding W through the first second of the countdown leaves the car at the start position
        // (0, 0.8, -7.1).
        Assert.Equal(new Vector3(0f, 0.8f, -7.1f), Play.Find<ArcadeCarController>().transform.position);
        Engine.Run(1);
        Assert.Contains("countDownText: 1", Play.Screen());
        Play.Until(() => !Play.Screen().Contains("countDownText"), 2);
        // Red's lap has no ghost, as no one has raced yet.
        Assert.Empty(Play.FindAll<CarGhost>());

        Play.Drive(() => Play.Screen().Contains("Nice!"), 30);
        Play.Click("Next");
        Engine.Run(0.2f);
        Assert.Contains("Ready/readyText: Blue", Play.Screen());
        Play.Click("Ready");
        CarGhost ghost = Play.Find<CarGhost>();
        // Blue races against Red's ghost, drawn in Red's colour at alpha 0.2 with the Ghost
        // material.
        Assert.Equal(new Color(1, 0, 0, 0.2f), ghost.GetComponent<CarVisuals>().carMesh.materials[0].color);
        Assert.Equal("Ghost", ghost.transform.Find("Body").GetComponent<MeshRenderer>().materials[0].name);
        // The ghost's body stays hidden through the countdown and appears once the lap runs.
        Assert.False(ghost.transform.Find("Body").gameObject.activeSelf);

        Play.Until(() => !Play.Screen().Contains("countDownText"), 4);
        Engine.Run(1);
        Assert.True(ghost.transform.Find("Body").gameObject.activeSelf);
        // One second into the lap, the ghost's z matches Red's recording at frame 50, to the
        // nearest unit.
        Assert.Equal(ghost.lap.recordingFrames[50].position.z, ghost.transform.position.z, 0);
    }

    [Fact]
    public void ALapCountsOnlyThroughEveryCheckpointAndASlowLapIsCutShort()
    {
        Play.StartMatch(2);
        Play.ToLap();
        Assert.Contains("HUD/currentRacingPlayerText: Red", Play.Screen());
        // Driving to the far end beside the checkpoint triggers counts no lap and keeps the split
        // at zero.
        Play.Drive(() => Play.Find<ArcadeCarController>().transform.position.z < -150, 30, aroundCheckpoints: true);
        Assert.DoesNotContain("playerActionText", Play.Screen());
        Assert.Contains("splitText: 0:00.000", Play.Screen());

        // T restarts the lap with a new countdown.
        Play.Tap("T");
        Play.Until(() => !Play.Screen().Contains("countDownText"), 4);
        Play.Drive(() => Play.Screen().Contains("playerActionText"), 30);
        string screen = Play.Screen();
        Assert.Contains("playerActionText: Nice!", screen);
        Assert.DoesNotContain("splitText: 0:00.000", screen);
        // The best lap value is taken from its line's text after ": ".
        string time = screen.Split('\n').Single(l => l.Contains("bestLapText")).Split(": ")[1];
        Assert.Contains("HUD/scoreText: " + time, screen);
        // Each leaderboard row gives placing, time and name; Blue has no lap yet and shows
        // RUNNING....
        string[] rows = { "1", time.Trim(), "Red", "2", "RUNNING...", "Blue" };
        Assert.Equal(rows, Play.Rows("ReachedFinish"));

        Play.Click("Next");
        Engine.Run(0.2f);
        Assert.Contains("HUD/currentRacingPlayerText: Blue", Play.Screen());
        Play.Click("Ready");
        // Blue's lap has reached no checkpoint yet, so a reset goes to the start, not to Red's last one.
        Play.Until(() => !Play.Screen().Contains("countDownText"), 4);
        Commands.Hold("W", 0.5f);
        Play.Tap("R");
        Assert.Equal(new Vector3(0f, 0.8f, -7.1f), Play.Find<ArcadeCarController>().transform.position);
        // With no input the car idles until the lap is cut short with Try Again, and the
        // leaderboard stays the same.
        Play.Until(() => Play.Screen().Contains("playerActionText"), 30);
        Assert.Contains("playerActionText: Try Again!", Play.Screen());
        Assert.Equal(rows, Play.Rows("ReachedFinish"));
        // Blue's shown time sorts after Red's lap time: the slow lap was ended only once it was
        // past Red's.
        Assert.True(Play.Screen().Split('\n').Single(l => l.Contains("HUD/scoreText")).CompareTo("MatchManager(Clone)/HUD/scoreText: " + time) > 0);
    }

    [Fact]
    public void InRaceKeysResetRestartAndOpenTheMenu()
    {
        Play.StartMatch(3);
        Play.ToLap();
        Commands.Hold("W", 1);
        Play.Tap("R");
        Assert.Equal(new Vector3(0f, 0.8f, -7.1f), Play.Find<ArcadeCarController>().transform.position);
        // Once the split leaves zero, a checkpoint has been passed, and R now returns the car to
        // that checkpoint's spawnPos.
        Play.Drive(() => !Play.Screen().Contains("splitText: 0:00.000"), 10);
        Commands.Hold("W", 0.5f);
        Play.Tap("R");
        Transform spawn = Play.FindAll<TrackCheckpointTrigger>().First().spawnPos;
        Assert.Equal(spawn.position, Play.Find<ArcadeCarController>().transform.position);

        Play.Tap("T");
        Assert.Contains("countDownText: 3", Play.Screen());
        // The restarted lap's time stands still through the countdown.
        string time = Play.Screen().Split('\n').Single(l => l.Contains("HUD/scoreText"));
        Engine.Run(1);
        Assert.Contains(time, Play.Screen());
        Play.Until(() => !Play.Screen().Contains("countDownText"), 4);
        Play.Tap("T");
        Play.Until(() => !Play.Screen().Contains("countDownText"), 4);
        // After the first lap and two restarts, a third T starts no countdown.
        Play.Tap("T");
        Assert.DoesNotContain("countDownText", Play.Screen());

        Play.Tap("Escape");
        // Escape opens and closes the in-race menu.
        Assert.Contains("Give up", Play.Screen());
        Play.Tap("Escape");
        Assert.DoesNotContain("Give up", Play.Screen());

        // Red gives up while Blue and Green, after Red in the list, have no lap yet: Red is out all the same.
        Play.Tap("Escape");
        Play.Click("Give up");
        Engine.Run(0.2f);
        Assert.Contains("Ready/readyText: Blue", Play.Screen());

        Play.Tap("Escape");
        Play.Click("New track");
        Assert.Contains("Generating map...", Play.Screen());
        Assert.DoesNotContain("readyText", Play.Screen());
        // A new track removes the car and the ready screen, then returns to map confirmation
        // within ten seconds.
        Assert.Null(Play.Find<ArcadeCarController>());
        Play.Until(() => Play.Screen().Contains("Confirm"), 10);
    }

    [Fact]
    public void TheRoundEndsWithOneRacerLeftAndTheNextRaceKeepsTheOrder()
    {
        Play.StartMatch(2);
        Play.ToLap();
        Play.Drive(() => Play.Screen().Contains("Nice!"), 30);
        string time = Play.Screen().Split('\n').Single(l => l.Contains("bestLapText")).Split(": ")[1].Trim();
        Play.Click("Next");
        Engine.Run(0.2f);
        Assert.Contains("Ready/readyText: Blue", Play.Screen());
        Play.Tap("Escape");
        Play.Click("Give up");
        // With Blue out, one racer is left, so the round ends straight away and no ready screen
        // follows.
        Assert.DoesNotContain("readyText", Play.Screen());

        // On the finished board, Blue has no time column, only a placing and a name.
        Assert.Equal(new[] { "1", time, "Red", "2", "Blue" }, Play.Rows("FinishedTrack"));

        Play.Click("Next race");
        Play.Until(() => Play.Screen().Contains("Confirm"), 10);
        Play.Click("Confirm");
        // The next race keeps the finishing order, so Red places first again.
        Assert.Contains("placePlayerText: Red", Play.Screen());
        Play.Click("Done");
        Engine.Run(1.1f);
        Assert.Contains("You have 3 tries left.", Play.Screen());

        Play.Tap("Escape");
        Play.Click("Exit");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // Exit returns to MainMenu and destroys the manager and the track generator.
        Assert.Null(Play.Find<MatchManager>());
        Assert.Null(Play.Find<TrackGenerator>());
        Assert.EndsWith("buttons: Play, Controls, Quit", Play.Screen().Trim());
    }
}
