/*
 * Runs a match as a stage machine over a shared Race. Begin builds the track, and the generator's
 * event moves on to map confirmation. ConfirmMap opens obstacle placement, and
 * FinishedPlacingObstracles spawns the car and queues the ready screen. ConfirmPlayerReady spends
 * a try and starts the countdown, which Update turns into StartLap; Update then times the lap
 * while FixedUpdate records it. A lap ends at the finish trigger or once it runs slower than the
 * slowest recorded time. NextPlayersLapTurn then hands over until one competitor remains. Input
 * and track events arrive through handlers subscribed in OnEnable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PathCreation;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class MatchManager : MonoBehaviour
{
    public List<EffectModule> effectModules;
    public MatchSettings settings;
    
    public GameObject track;
    private GameObject iTrack;
    public GameObject car;
    /// <summary>
    /// Each spawn that has no checkpoint to return to uses this start pose: a new turn, a restart,
    /// or a reset before the first checkpoint. Ghosts are spawned here too.
    /// </summary>
    private static Vector3 carStartPos = new Vector3(0f, 0.8f, -7.1f);
    private static Quaternion carStartRotation = new Quaternion(0f, 180f, 0f, 0f); 
    private ArcadeCarController carInstance;
    public PlaceOnTrackPathGizmo objectPlacer;
    private PlaceOnTrackPathGizmo iObjectPlacer;
    public CarGhost carGhost;

    public UIScreen mapGeneratingScreen;
    public UIScreen mapConfirmationScreen;
    public ObstraclePlacementScreen obstraclePlacementScreen;
    public GameHUDScreen gameHUDScreen;
    public ConfirmReadyScreen confirmReadyScreen;
    public CountDownScreen countDownScreen;
    public ReachedFinishScreen reachedFinishScreen;
    public FinishedTrackScreen finishedTrackScreen;
    public UIScreen menuScreen;

    public string mainMenuSceneName = "MainMenu";
    public GameObject eventSystem;
    
    private BezierPath trackPath;
    private Race race;
    private ControlBindings controls;
    
    /// <summary>
    /// stage gates the input handlers: reset acts only while Racing, and restart and give-up only
    /// while Racing or WaitForPlayer.
    /// </summary>
    private MatchStage stage;
    /// <summary>
    /// Drives both the per-frame timer and the per-physics-step recording. It is cleared whenever a
    /// lap ends, is restarted or is given up.
    /// </summary>
    private bool lapStarted;
    private Lap lap;
    /// <summary>
    /// Taken at lap start. If every competitor above the last already has a time, the lap is cut
    /// off once it passes slowestTime, the time of the lowest-ranked completed lap.
    /// </summary>
    private bool allCompetitorsHaveTime;
    private double slowestTime;

    private bool countDownActive;
    private float countDownTimeRemaining;

    /// <summary>
    /// Respawn point for OnReset. It is set by each checkpoint reached during the lap and cleared
    /// in StartLap.
    /// </summary>
    private Transform lastCheckpointSpawn;
    
    private bool inMenu;

    enum MatchStage
    {
        MapGeneration,
        MapConfirmation,
        ObstraclePlacement,
        WaitForPlayer,
        CountDown,
        Racing,
        ReachedFinish,
        EndOfRound
    }
    
    private void Update()
    {
        // Countdown from the 3 s set by ConfirmPlayerReady. The shown number is
        // floor(remaining)+1, so 2.4 s shows "3" and 0.3 s shows "1". On the frame after the time
        // reaches zero or below, the lap starts.
        if (countDownActive)
        {
            if (countDownTimeRemaining > 0)
            {
                countDownTimeRemaining -= Time.deltaTime;
                int textNumber = Mathf.FloorToInt(countDownTimeRemaining) + 1;
                countDownScreen.SetCountDownText(textNumber.ToString());
            }
            else
            {
                StartLap();
                countDownActive = false;
            }
        }
        if (lapStarted)
        {
            lap.time += Time.deltaTime;
            gameHUDScreen.UpdateTime(lap.time);

            // A lap that is already slower than the slowest recorded time cannot place, so it ends
            // as a failed try. No time is stored, and competitors at the bottom with no tries left
            // are moved out before the leaderboard is shown.
            if (allCompetitorsHaveTime && slowestTime < lap.time)
            {
                MusicPlayer.PauseTrackEvent?.Invoke();
                stage = MatchStage.ReachedFinish;
                lapStarted = false;
                gameHUDScreen.UpdateLeaderboard(race.competitors);
                race.FilterCompetitorsWithNoTries();
                reachedFinishScreen.Enable();
                reachedFinishScreen.SetTexts("Try Again!", 0F);
                reachedFinishScreen.SetLeaderboard(race.GetCompleteLeaderboard());
            }
        }
    }

    private void FixedUpdate()
    { 
        // One frame per physics step. The whole Lap, frames included, is what ghosts receive once
        // it becomes a competitor's bestLap.
        if (lapStarted)
            lap.recordingFrames.Add(new RecordingFrame(carInstance.transform.position, carInstance.transform.rotation));
    }

    public void Begin()
    {
        MusicPlayer.StartNextTrackEvent?.Invoke();
        stage = MatchStage.MapGeneration;
        // The Race must exist before the track is instantiated, because checkpoint registration
        // events write into race.numberOfCheckpoints.
        ResetRace();
        iTrack = Instantiate(track);
        mapGeneratingScreen.Enable();
        mapConfirmationScreen.Disable();
    }
    
    public void ConfirmMap()
    {
        stage = MatchStage.ObstraclePlacement;
        mapConfirmationScreen.Disable();
        // The placement screen names the first configured player.
        obstraclePlacementScreen.SetPlayer(settings.players[0].name);
        obstraclePlacementScreen.Enable();
        iObjectPlacer = Instantiate(objectPlacer.gameObject).GetComponent<PlaceOnTrackPathGizmo>();
        iObjectPlacer.Initialize(trackPath, effectModules);
        PlaceOnTrackPathGizmo.ObstraclePlaced += OnObstraclePlaced;
    }

    void OnObstraclePlaced()
    {
        
    }

    public void FinishedPlacingObstracles()
    {
        PlaceOnTrackPathGizmo.ObstraclePlaced -= OnObstraclePlaced;
        Destroy(iObjectPlacer.gameObject);
        obstraclePlacementScreen.Disable();

        // The first competitor without a lap takes the turn. The car is spawned at the start pose
        // in that competitor's colour.
        SetNewCarPosition(carStartPos, carStartRotation, this.race.GetCurrentCompetitor().profile.color);
        
        gameHUDScreen.Enable();
        gameHUDScreen.UpdateCurrentPlayer(race.GetCurrentCompetitor().profile.name);
        gameHUDScreen.UpdateLeaderboard(race.competitors);
        gameHUDScreen.UpdateSplitTime(0f);
        gameHUDScreen.UpdateTime(0f);

        // After one second the stage becomes WaitForPlayer and the ready screen appears.
        StartCoroutine(ReadyConfirmationScreenWithDelay(1f));
    }

    private IEnumerator ReadyConfirmationScreenWithDelay(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        stage = MatchStage.WaitForPlayer;
        confirmReadyScreen.Enable();
        confirmReadyScreen.SetReadyText(race.GetCurrentCompetitor());
    }

    /// <summary>
    /// OnRestart also calls this, so each start or restart of a turn costs one try. The try is
    /// taken before the lap, so SurvivedElimination later sees only the tries still left.
    /// </summary>
    public void ConfirmPlayerReady()
    {
        MusicPlayer.PauseTrackEvent?.Invoke();
        EffectModule.ResetEffectModules?.Invoke();
        confirmReadyScreen.Disable();
        countDownScreen.Enable();
        countDownTimeRemaining = 3;
        race.GetCurrentCompetitor().tries--;
        gameHUDScreen.UpdateLeaderboard(race.competitors);
        countDownActive = true;
        countDownScreen.SetCountDownText("3");
        stage = MatchStage.CountDown;

        // Old ghosts are removed first. Then one ghost is spawned for every other competitor with
        // a completed lap, replaying their best lap in their colour, so the current competitor
        // never races against their own ghost.
        CarGhost.removeGhosts?.Invoke();
        foreach (Competitor competitor in race.competitors)
        {
            if(competitor.lapCompleted && competitor != race.GetCurrentCompetitor())
            {
                GameObject gameObject = Instantiate(carGhost.gameObject, carStartPos, carStartRotation);
                CarGhost instantiatedCarGhost = gameObject.GetComponent<CarGhost>();
                instantiatedCarGhost.lap = competitor.bestLap;
                CarVisuals carVisuals = gameObject.GetComponent<CarVisuals>(); 
                carVisuals.SetCarColor(competitor.profile.color);
            }
        }
    }

    /// <summary>
    /// Called from Update when the countdown ends. The cut-off values are read here, after the
    /// previous turn's results are in, and hold for the whole lap.
    /// </summary>
    private void StartLap()
    {
        MusicPlayer.StartNextTrackEvent?.Invoke();
        TrackCheckpointTrigger.resetCheckpoints?.Invoke();
        gameHUDScreen.UpdateSplitTime(0f);
        gameHUDScreen.UpdateTime(0f);
        this.lapStarted = true;
        // Each start needs a new Lap, because the object from an earlier attempt may already be
        // stored as a competitor's bestLap and would otherwise keep gaining time.
        this.lap = new Lap();
        this.lastCheckpointSpawn = null;
        CarGhost.startGhosts?.Invoke();
        countDownScreen.Disable();
        this.carInstance.EnableDriving();
        stage = MatchStage.Racing;
        allCompetitorsHaveTime = race.AllCompetitorsHaveTime();
        slowestTime = race.GetSlowestTime();
    }
    
    public void GenerateNewMap()
    {
        stage = MatchStage.MapGeneration;
        mapGeneratingScreen.Enable();
        mapConfirmationScreen.Disable();
        ResetRace();
        TrackGenerator.OnGenerateNewTrack?.Invoke();
    }

    /// <summary>
    /// Called after the finish screen, or from OnGiveUp.
    /// </summary>
    public void NextPlayersLapTurn()
    {
        reachedFinishScreen.Disable();
        
        // With one competitor left, or none, the track is over.
        if (race.competitors.Count <= 1)
        {
            FinishedTrack();
            return;
        }
        
        // GetCurrentCompetitor returns the first competitor without a lap. If every competitor has
        // a lap, it returns the last one in the ranking, so the slowest competitor goes again.
        SetNewCarPosition(carStartPos, carStartRotation, this.race.GetCurrentCompetitor().profile.color);
        
        gameHUDScreen.Enable();
        gameHUDScreen.UpdateCurrentPlayer(race.GetCurrentCompetitor().profile.name);
        gameHUDScreen.UpdateLeaderboard(race.competitors);
        gameHUDScreen.UpdateSplitTime(0f);
        gameHUDScreen.UpdateTime(0f);

        // The ready screen follows after 0.1 s.
        StartCoroutine(ReadyConfirmationScreenWithDelay(0.1f));
        EffectModule.ResetEffectModules?.Invoke();
    }

    /// <summary>
    /// Ends the track: shows the complete leaderboard, sets EndOfRound and removes the car.
    /// </summary>
    private void FinishedTrack()
    {
        MusicPlayer.StartNextTrackEvent?.Invoke();
        gameHUDScreen.Disable();
        finishedTrackScreen.Enable();
        finishedTrackScreen.SetLeaderboard(race.GetCompleteLeaderboard());
        stage = MatchStage.EndOfRound;
        RemoveCarInstance();
    }

    public void ExitToMainMenu()
    {
        // Moving the manager, the track and the event system into the active scene means that
        // LoadScene, which replaces that scene, unloads them with it.
        SceneManager.MoveGameObjectToScene(gameObject, SceneManager.GetActiveScene());
        SceneManager.MoveGameObjectToScene(iTrack, SceneManager.GetActiveScene());
        SceneManager.MoveGameObjectToScene(eventSystem, SceneManager.GetActiveScene());
        
        SceneManager.LoadScene(mainMenuSceneName);
        MusicPlayer.StartNextTrackEvent?.Invoke();
    }
    
    /// <summary>
    /// ResetRace here takes the turn order from the finished leaderboard and gives every competitor
    /// fresh tries. Any effect modules placed on the old track are removed before a new track is
    /// generated.
    /// </summary>
    public void NextRace()
    {
        MusicPlayer.StartNextTrackIfPausedEvent?.Invoke();
        finishedTrackScreen.Disable();
        ResetRace();
        stage = MatchStage.MapGeneration;
        mapGeneratingScreen.Enable();
        Destroy(this.iObjectPlacer);
        this.iObjectPlacer = null;
        RemoveCarInstance();
        EffectModule.RemoveEffectModules?.Invoke();
        TrackGenerator.OnGenerateNewTrack?.Invoke();
    }

    /// <summary>
    /// Abandons the current track from any stage. It closes every screen, stops both the lap and
    /// the countdown, and starts generating a new track with a reset race.
    /// </summary>
    public void GenerateNewTrack()
    {
        CloseMenu();
        // A ready screen still waiting for its delay is not shown over the new track.
        StopAllCoroutines();
        if (iObjectPlacer)
        {
            PlaceOnTrackPathGizmo.ObstraclePlaced -= OnObstraclePlaced;
            Destroy(iObjectPlacer.gameObject);
        }

        gameHUDScreen.Disable();
        finishedTrackScreen.Disable();
        mapConfirmationScreen.Disable();
        obstraclePlacementScreen.Disable();
        confirmReadyScreen.Disable();
        countDownScreen.Disable();
        reachedFinishScreen.Disable();
        mapGeneratingScreen.Enable();
        lapStarted = false;
        countDownActive = false;
        
        ResetRace();
        stage = MatchStage.MapGeneration;
        Destroy(this.iObjectPlacer);
        this.iObjectPlacer = null;
        RemoveCarInstance();
        EffectModule.RemoveEffectModules?.Invoke();
        TrackGenerator.OnGenerateNewTrack?.Invoke();
    }


    /// <summary>
    /// The first race takes its turn order from settings.players. Later races take it from the last
    /// complete leaderboard, fastest first, with laps cleared and tries reset. Example: a finish
    /// order of B, A, C gives turns B, A, C.
    /// </summary>
    private void ResetRace()
    {
        if (this.race != null)
        {
            this.race = new Race(race.GetCompleteLeaderboard());
        }
        else
        {
            this.race = new Race(settings.players);
        }
    }

    private void OnMapGenerated(BezierPath path)
    {
        trackPath = path;
        // Chunks taken back while generating registered their checkpoints too, so the count is
        // taken again from the finished track.
        race.numberOfCheckpoints = iTrack.GetComponentsInChildren<TrackCheckpointTrigger>().Length;
        stage = MatchStage.MapConfirmation;
        mapGeneratingScreen.Disable();
        mapConfirmationScreen.Enable();
    }
    
    /// <summary>
    /// Adds one for each checkpoint that registers while the track is built.
    /// </summary>
    private void OnRegisterCheckpoint()
    {
        race.numberOfCheckpoints += 1;
    }
    
    /// <summary>
    /// Ignored outside a running lap. Each call counts toward the total needed at the finish and
    /// moves the respawn point to this checkpoint. The split shows the lap time at that moment.
    /// </summary>
    private void OnReachedCheckpoint(Transform transform)
    {
        if (lapStarted)
        {
            this.lastCheckpointSpawn = transform;
            lap.checkpointsReached += 1;
            gameHUDScreen.UpdateSplitTime(lap.time);
        }
    }

    private void OnReachedFinish()
    {
        // A finish reached with fewer checkpoints than the track holds is ignored, and the lap
        // keeps running. Example: a track with 5 checkpoints and only 4 reached does not end the
        // lap.
        if (lapStarted && lap.checkpointsReached >= race.numberOfCheckpoints)
        {
            MusicPlayer.PauseTrackEvent?.Invoke();
            stage = MatchStage.ReachedFinish;
            lapStarted = false;
            // Stores the lap if it beats the competitor's best, re-sorts the ranking and drops
            // tail competitors with no tries left. The result chooses the message.
            bool survived = race.SurvivedElimination(lap);
            gameHUDScreen.UpdateLeaderboard(race.competitors);
            reachedFinishScreen.Enable();
            string text = "Nice!";
            if (!survived)
            {
                text = "Try Again!";
            }
            reachedFinishScreen.SetTexts(text, lap.time);
            reachedFinishScreen.SetLeaderboard(race.GetCompleteLeaderboard());
        }
    }
    
    /// <summary>
    /// Puts the car back at the last checkpoint reached, or at the start, while the lap timer keeps
    /// running. The car is rebuilt, so its speed is lost. Volume drops to 0 until the next
    /// SetVolumeEvent raises it.
    /// </summary>
    private void OnReset(InputAction.CallbackContext context)
    {
        if (stage == MatchStage.Racing)
        {
            MusicPlayer.SetVolumeEvent?.Invoke(0f);
            if(this.lastCheckpointSpawn)
            {
                SetNewCarPosition(this.lastCheckpointSpawn.position, this.lastCheckpointSpawn.rotation, this.race.GetCurrentCompetitor().profile.color);
            }
            else
            {
                SetNewCarPosition(carStartPos, carStartRotation, this.race.GetCurrentCompetitor().profile.color);
            }
            this.carInstance.EnableDriving();
        }
    }

    private void OnRestart(InputAction.CallbackContext context)
    {
        if (stage == MatchStage.Racing || stage == MatchStage.WaitForPlayer)
        {
            // A restart needs a try in hand, because ConfirmPlayerReady spends one.
            if (race.GetCurrentCompetitor().tries > 0)
            {
                MusicPlayer.PauseTrackEvent?.Invoke();
                // The running lap ends here, so its time and recording stop during the countdown.
                lapStarted = false;
                SetNewCarPosition(carStartPos, carStartRotation, this.race.GetCurrentCompetitor().profile.color);
                ConfirmPlayerReady();
            }
        }
    }

    /// <summary>
    /// Takes the current competitor out for good and passes the turn. If one competitor is left
    /// after the removal, NextPlayersLapTurn ends the track.
    /// </summary>
    public void OnGiveUp()
    {
        if (stage == MatchStage.Racing || stage == MatchStage.WaitForPlayer)
        {
            MusicPlayer.PauseTrackEvent?.Invoke();
            CloseMenu();
            confirmReadyScreen.Disable();
            Competitor competitor = race.GetCurrentCompetitor();
            competitor.tries = 0;
            lapStarted = false;
            // The racer is out wherever they stand in the list, not only when last.
            race.competitors.Remove(competitor);
            race.eliminated.Add(competitor);
            NextPlayersLapTurn();
        }
    }

    /// <summary>
    /// Toggles the menu screen. It does not change stage or pause the lap.
    /// </summary>
    private void OnMenu(InputAction.CallbackContext context)
    {
        if (inMenu)
        {
            CloseMenu();
        }
        else
        {
            inMenu = true;
            menuScreen.Enable();
        }
    }

    public void CloseMenu()
    {
        inMenu = false;
        menuScreen.Disable();
    }

    /// <summary>
    /// Replaces the car: the old instance is destroyed first, so this class works with one car at a
    /// time through carInstance.
    /// </summary>
    private void SetNewCarPosition(Vector3 position, Quaternion rotation, Color color)
    {
        RemoveCarInstance();
        GameObject gameObject = Instantiate(car, position, rotation);
        carInstance = gameObject.GetComponent<ArcadeCarController>();
        CarVisuals carVisuals = gameObject.GetComponent<CarVisuals>(); 
        carVisuals.SetCarColor(color);
    }

    private void RemoveCarInstance()
    {
        if (carInstance)
        {
            Destroy(carInstance.gameObject);
            carInstance = null;
        }
    }

    /// <summary>
    /// ControlBindings is created again on each enable. OnDisable undoes the input and static event
    /// subscriptions, so a disabled manager stops reacting to checkpoints, the finish, track
    /// generation and input.
    /// </summary>
    private void OnEnable()
    {
        controls = new ControlBindings();
        controls.Drive.Enable();
        controls.Drive.Reset.performed += OnReset;
        controls.Drive.Restart.performed += OnRestart;
        controls.Drive.Menu.performed += OnMenu;
        TrackCheckpointTrigger.registerCheckpoint += OnRegisterCheckpoint;
        TrackCheckpointTrigger.reachedCheckpoint += OnReachedCheckpoint;
        TrackFinishTrigger.reachedFinish += OnReachedFinish;
        TrackGenerator.OnMapGeneratedWithPath += OnMapGenerated;
    }

    private void OnDisable()
    {
        controls.Drive.Reset.performed -= OnReset;
        controls.Drive.Restart.performed -= OnRestart;
        controls.Drive.Menu.performed -= OnMenu;
        controls.Drive.Disable();
        TrackCheckpointTrigger.registerCheckpoint -= OnRegisterCheckpoint;
        TrackCheckpointTrigger.reachedCheckpoint -= OnReachedCheckpoint;
        TrackFinishTrigger.reachedFinish -= OnReachedFinish;
        TrackGenerator.OnMapGeneratedWithPath -= OnMapGenerated;
    }
}
