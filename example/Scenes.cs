/*
 * Builds every scene's objects in code and registers one builder per scene name with SceneManager.
 * Start registers them all, loads the named scene and runs two frames. Each builder runs inside
 * WithSounds, which first makes a fresh SoundPlayer prefab and click clip and stores them in
 * Build's static fields, so every button built later in that load uses them. The main menu wires a
 * MainMenu component to four screens, eight default player profiles and a MatchManager prefab.
 * That prefab in turn carries the track generator, car, ghost, object placer, effect modules and
 * the in-game screens.
 */
using System.Collections.Generic;
using Cinemachine;
using PathCreation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The scenes and prefabs the editor would hold, built in code because engine scenes are not
/// written: MainMenu, Game, and the time trial's TrackGenerator and ResultPage.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Builders are lambdas, so a scene's objects are made when it loads, not when it is
    /// registered. The Game scene itself gets only a music player.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register("MainMenu", () => WithSounds(MainMenu));
        SceneManager.Register("Game", () => WithSounds(() => MusicPlayer()));
        SceneManager.Register("TrackGenerator", () => WithSounds(TimeTrial));
        SceneManager.Register("ResultPage", () => WithSounds(ResultPage));
    }

    /// <summary>Loads the scene and runs the frames until its objects have started.</summary>
    public static void Start(string scene)
    {
        Register();
        SceneManager.LoadScene(scene);
        Engine.Frame();
        Engine.Frame();
    }

    static void WithSounds(System.Action build)
    {
        // A new SoundPlayer prefab and click clip are made on every load, replacing the previous
        // scene's ones in Build's static fields.
        GameObject soundPlayer = Engine.Prefab("SoundPlayer");
        soundPlayer.AddComponent<AudioSource>();
        soundPlayerPrefab = soundPlayer.AddComponent<SoundPlayer>();
        clickClip = Clip("Click", 0.1f);
        build();
    }

    static void MainMenu()
    {
        // Kept so it can be handed to the menu as menu.eventSystem at the end.
        var eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
        MusicPlayer();
        var menu = new GameObject("MainMenu").AddComponent<MainMenu>();
        Transform canvas = new GameObject("Canvas").transform;

        var top = Screen<UIScreen>(canvas, "Top");
        // Screen returns inactive objects, so only Top is shown when the menu opens.
        top.gameObject.SetActive(true);
        // The Play button is also Top's firstActive; each screen below names its first button the
        // same way.
        top.firstActive = Button(top.transform, "Play", menu.startMatchConfig);
        Button(top.transform, "Controls", menu.showSettings);
        Button(top.transform, "Quit", menu.quitGame);

        var controls = Screen<UIScreen>(canvas, "Controls");
        Label(controls.transform, "controlsText", "Drive: W accelerate, Space brake, A/D steer, R reset, T restart, Escape menu. " +
            "Obstacles: W/S along the track, A/D sideways, Enter place, Q/E previous/next. Music: N next, B previous, = and - volume.");
        // This Back button calls goBackFromPlayerCount, the same method as the Back button on the
        // PlayerCount screen.
        controls.firstActive = Button(controls.transform, "Back", menu.goBackFromPlayerCount);

        var count = Screen<SetPlayerCountScreen>(canvas, "PlayerCount");
        count.playerCountText = Label(count.transform, "playerCountText");
        // The buttons are named "+" and "-", which are the names the click command must use.
        Button(count.transform, "+", count.increasePlayerCount);
        Button(count.transform, "-", count.decreasePlayerCount);
        count.firstActive = Button(count.transform, "OK", menu.confirmPlayerCount);
        Button(count.transform, "Back", menu.goBackFromPlayerCount);

        var edit = Screen<EditPlayersScreen>(canvas, "EditPlayers");
        GameObject background = Child(edit.transform, "background");
        background.AddComponent<RectTransform>();
        edit.background = background.AddComponent<Image>();
        // The PlayerEntry prefab gets a RectTransform, a name label and a color image, and the
        // label and image are assigned to its fields.
        GameObject entry = Engine.Prefab("PlayerEntry");
        entry.AddComponent<RectTransform>();
        edit.playerEntryPrefab = entry.AddComponent<PlayerEntry>();
        edit.playerEntryPrefab.playerNameText = Label(entry.transform, "name");
        edit.playerEntryPrefab.playerColorImage = Child(entry.transform, "color").AddComponent<Image>();
        edit.firstActive = Button(edit.transform, "Start", menu.startGame);
        Button(edit.transform, "Back", menu.goBackFromPlayersEdit);

        menu.topLevelScreen = top;
        menu.controlsScreen = controls;
        menu.setPlayerCountScreen = count;
        menu.editPlayersMenu = edit;
        menu.gameScene = "Game";
        menu.defaultPlayerProfiles = ScriptableObject.CreateInstance<PlayerProfilesList>();
        menu.defaultPlayerProfiles.playerProfiles = new List<PlayerProfile>();
        string[] names = { "Red", "Blue", "Green", "Yellow", "Purple", "Orange", "White", "Black" };
        Color[] colors =
        {
            new Color(1, 0, 0), new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 1, 0),
            new Color(0.5f, 0, 0.5f), new Color(1, 0.5f, 0), new Color(1, 1, 1), new Color(0, 0, 0)
        };
        // Names and colors are paired by index, so both arrays must keep the same length; index 4
        // pairs Purple with (0.5, 0, 0.5).
        for (int i = 0; i < names.Length; i++)
            menu.defaultPlayerProfiles.playerProfiles.Add(new PlayerProfile { name = names[i], color = colors[i] });
        menu.matchManagerPrefab = MatchManagerPrefab();
        menu.eventSystem = eventSystem.gameObject;
    }

    static void MusicPlayer()
    {
        var go = new GameObject("MusicPlayer");
        go.AddComponent<AudioSource>();
        var player = go.AddComponent<MusicPlayer>();
        player.playlist = ScriptableObject.CreateInstance<MusicPlaylist>();
        // Three clips of 90, 120 and 75 seconds; at 44100 samples a second the first holds
        // 3,969,000 samples.
        player.playlist.tracks = new List<AudioClip> { Clip("Track A", 90), Clip("Track B", 120), Clip("Track C", 75) };
    }

    static GameObject MatchManagerPrefab()
    {
        // Every in-game screen below is built as a child of this prefab root rather than of a
        // canvas.
        GameObject root = Engine.Prefab("MatchManager");
        Transform t = root.transform;
        var manager = root.AddComponent<MatchManager>();
        manager.effectModules = EffectModules();
        manager.track = Engine.Prefab("Track");
        // Track and Car fill the prefabs the manager keeps; TimeTrial uses the same two builders
        // on plain scene objects.
        Track(manager.track);
        manager.car = Engine.Prefab("Car");
        Car(manager.car);
        manager.objectPlacer = ObjectPlacer();
        manager.carGhost = Ghost();

        manager.mapGeneratingScreen = Screen<UIScreen>(t, "MapGenerating");
        Label(manager.mapGeneratingScreen.transform, "mapGeneratingText", "Generating map...");

        manager.mapConfirmationScreen = Screen<UIScreen>(t, "MapConfirmation");
        Label(manager.mapConfirmationScreen.transform, "mapConfirmationText", "Race on this track?");
        manager.mapConfirmationScreen.firstActive = Button(manager.mapConfirmationScreen.transform, "Confirm", manager.ConfirmMap);
        Button(manager.mapConfirmationScreen.transform, "New map", manager.GenerateNewMap);

        // Each screen is assigned to its manager field and kept in a local in one statement, so
        // its texts and buttons can be added under it.
        var placement = manager.obstraclePlacementScreen = Screen<ObstraclePlacementScreen>(t, "ObstraclePlacement");
        placement.placePlayerText = Tmp(placement.transform, "placePlayerText");
        placement.currentEffectText = Label(placement.transform, "currentEffectText");
        Button(placement.transform, "Previous", placement.PreviousObstracle);
        Button(placement.transform, "Next", placement.NextObstracle);
        placement.firstActive = Button(placement.transform, "Done", manager.FinishedPlacingObstracles);

        var hud = manager.gameHUDScreen = Screen<GameHUDScreen>(t, "HUD");
        hud.scoreText = Tmp(hud.transform, "scoreText");
        hud.splitText = Tmp(hud.transform, "splitText");
        hud.currentRacingPlayerText = Tmp(hud.transform, "currentRacingPlayerText");
        hud.leaderboardPanel = Child(hud.transform, "leaderboardPanel").transform;
        // Builds eight rows, as many as there are default profiles, each with rank and name texts.
        for (int i = 1; i <= 8; i++)
        {
            Transform row = Child(hud.leaderboardPanel, "Row" + i).transform;
            Tmp(row, "rank");
            Tmp(row, "name");
        }

        var ready = manager.confirmReadyScreen = Screen<ConfirmReadyScreen>(t, "Ready");
        ready.readyText = Tmp(ready.transform, "readyText");
        ready.triesLeftText = Tmp(ready.transform, "triesLeftText");
        ready.firstActive = Button(ready.transform, "Ready", manager.ConfirmPlayerReady);

        manager.countDownScreen = Screen<CountDownScreen>(t, "CountDown");
        manager.countDownScreen.countDownText = Label(manager.countDownScreen.transform, "countDownText");

        var reached = manager.reachedFinishScreen = Screen<ReachedFinishScreen>(t, "ReachedFinish");
        reached.playerActionText = Tmp(reached.transform, "playerActionText");
        reached.bestLapText = Tmp(reached.transform, "bestLapText");
        reached.leaderboardPanel = Child(reached.transform, "leaderboardPanel").transform;
        // Each of the two leaderboard screens gets its own row prefab from LeaderboardRow.
        reached.leaderboardEntryPrefab = LeaderboardRow();
        reached.firstActive = Button(reached.transform, "Next", manager.NextPlayersLapTurn);

        var finished = manager.finishedTrackScreen = Screen<FinishedTrackScreen>(t, "FinishedTrack");
        finished.leaderboardPanel = Child(finished.transform, "leaderboardPanel").transform;
        finished.leaderboardEntryPrefab = LeaderboardRow();
        finished.firstActive = Button(finished.transform, "Next race", manager.NextRace);
        Button(finished.transform, "Exit", manager.ExitToMainMenu);

        manager.menuScreen = Screen<UIScreen>(t, "Menu");
        manager.menuScreen.firstActive = Button(manager.menuScreen.transform, "Close", manager.CloseMenu);
        Button(manager.menuScreen.transform, "Give up", manager.OnGiveUp);
        Button(manager.menuScreen.transform, "New track", manager.GenerateNewTrack);
        Button(manager.menuScreen.transform, "Exit", manager.ExitToMainMenu);
        return root;
    }

    static GameObject LeaderboardRow()
    {
        GameObject row = Engine.Prefab("LeaderboardRow");
        Tmp(row.transform, "rank");
        Tmp(row.transform, "time");
        Tmp(row.transform, "name");
        return row;
    }

    static List<EffectModule> EffectModules()
    {
        // Every pickup module shares the setup in Pickup and differs in its tag and in the effect
        // component, if any, added to the pickup. Rebound adds none, so its pickup has only its
        // tag, mesh, trigger collider and Rotator.
        var modules = new List<EffectModule>
        {
            Pickup("Stop", "StopEffect", p => p.AddComponent<StopEffect>().FloatingTime = 2),
            Pickup("Boost", "AccelerateEffect", p =>
            {
                var boost = p.AddComponent<AccelerateEffect>();
                boost.acceleratedSpeed = 1.5f;
                boost.acceleratedTime = 3;
                boost.newCurve = 1f;
            }),
            Pickup("Rocket", "RocketEffect", p => p.AddComponent<RocketEffect>().instantaneousAcceleration = 2f),
            Pickup("Slow", "DecelerateEffect", p =>
            {
                var slow = p.AddComponent<DecelerateEffect>();
                slow.deceleratedSpeed = 0.5f;
                slow.deceleratedTime = 3;
            }),
            Pickup("Rebound", "ReboundEffect", p => { }),
            Pickup("Skid", "SkidEffect", p =>
            {
                var skid = p.AddComponent<SkidEffect>();
                skid.instantaneousAcceleration = 1.2f;
                skid.skidTime = 2;
                skid.newGrip = 0.1f;
                skid.newSteer = 30f;
            }),
        };
        // The wall is a free placement obstacle, not a pickup. Its block spans x from -1.5 to 1.5,
        // so it is 3 wide like effectWidth, 2 tall and 1 deep.
        GameObject wall = Engine.Prefab("Wall");
        var obstacle = wall.AddComponent<FreePlacementEffect>();
        obstacle.displayName = "Wall";
        obstacle.effectWidth = 3f;
        Mesh block = Box(new Vector3(-1.5f, 0, -0.5f), new Vector3(1.5f, 2, 0.5f));
        Visual(Child(wall.transform, "Block"), block, "Wall");
        modules.Add(obstacle);
        return modules;
    }

    /// <summary>A pickup module: its first child is the pickup, a spinning trigger with the effect's tag.</summary>
    static EffectModule Pickup(string name, string tag, System.Action<GameObject> addEffect)
    {
        GameObject root = Engine.Prefab(name);
        var module = root.AddComponent<PickUpEffectModule>();
        module.displayName = name;
        module.effectWidth = 2f;
        // Raised by 1 so that the bottom of the 2-unit cube sits at the module's origin height.
        GameObject pickup = Child(root.transform, "Pickup", new Vector3(0, 1, 0));
        pickup.tag = tag;
        Mesh box = Box(new Vector3(-1, -1, -1), new Vector3(1, 1, 1));
        Visual(pickup, box, name);
        // The same box mesh serves as the visual and as a trigger collider on the Default layer.
        Collider(pickup, box, "Default", true);
        addEffect(pickup);
        pickup.AddComponent<Rotator>();
        return module;
    }

    static ArcadeCarController Car(GameObject car)
    {
        car.tag = "CarCollider";
        // The tag goes on the root, which also holds the Rigidbody and the solid collider.
        car.AddComponent<Rigidbody>();
        // Down to the wheels' bottom, so the car rests on the road at the height it starts at.
        Collider(car, Box(new Vector3(-1, -0.8f, -2), new Vector3(1, 0.5f, 2)), "Default", false);
        var controller = car.AddComponent<ArcadeCarController>();
        // With TopSpeed 20 and AccelerationCurve 0.5, the controller gains 10 units a second each
        // second and reaches top speed in 2 seconds. Steer 120 replaces the class default of 90.
        controller.baseStats = new ArcadeCarController.Stats { TopSpeed = 20, AccelerationCurve = 0.5f, Grip = 1, Steer = 120 };
        // Body must run before the Find calls below, since it creates the four wheel children they
        // look up by name.
        car.AddComponent<CarVisuals>().carMesh = Body(car.transform);
        var effects = car.AddComponent<EffectTrigger>();
        effects.player = controller;
        effects.wheelLeftBack = car.transform.Find("WheelLeftBack").gameObject;
        effects.wheelLeftFront = car.transform.Find("WheelLeftFront").gameObject;
        effects.wheelRightBack = car.transform.Find("WheelRightBack").gameObject;
        effects.wheelRightFront = car.transform.Find("WheelRightFront").gameObject;
        // maximumSpeed matches the TopSpeed of 20 set above.
        car.AddComponent<CarDJ>().maximumSpeed = 20;
        return controller;
    }

    static CarGhost Ghost()
    {
        GameObject root = Engine.Prefab("Ghost");
        var ghost = root.AddComponent<CarGhost>();
        ghost.ghostMaterial = new Material("Ghost");
        // The ghost gets the same body and wheels as the car, but no Rigidbody, collider or
        // controller.
        root.AddComponent<CarVisuals>().carMesh = Body(root.transform);
        return ghost;
    }

    static MeshRenderer Body(Transform car)
    {
        // The body spans y -0.4 to 0.4. Each wheel is centred at y -0.4 with half-height 0.4, so
        // its bottom reaches -0.8, the bottom of the car's collider.
        MeshRenderer body = Visual(Child(car, "Body"), Box(new Vector3(-1, -0.4f, -2), new Vector3(1, 0.4f, 2)), "Paint");
        Mesh wheel = Box(new Vector3(-0.2f, -0.4f, -0.4f), new Vector3(0.2f, 0.4f, 0.4f));
        Visual(Child(car, "WheelLeftBack", new Vector3(1, -0.4f, 1.4f)), wheel, "Tyre");
        Visual(Child(car, "WheelLeftFront", new Vector3(1, -0.4f, -1.4f)), wheel, "Tyre");
        Visual(Child(car, "WheelRightBack", new Vector3(-1, -0.4f, 1.4f)), wheel, "Tyre");
        Visual(Child(car, "WheelRightFront", new Vector3(-1, -0.4f, -1.4f)), wheel, "Tyre");
        return body;
    }

    static PlaceOnTrackPathGizmo ObjectPlacer()
    {
        GameObject root = Engine.Prefab("ObjectPlacer");
        root.SetActive(false);
        root.AddComponent<PathCreator>();
        var placer = root.AddComponent<PlaceOnTrackPathGizmo>();
        placer.positionWithoutOffset = Child(root.transform, "PositionWithoutOffset");
        // PositionWithOffset is nested under PositionWithoutOffset, so it follows that object and
        // adds its own local offset.
        placer.positionWithOffset = Child(placer.positionWithoutOffset.transform, "PositionWithOffset");
        return placer;
    }

    static void Track(GameObject root)
    {
        var generator = root.AddComponent<TrackGenerator>();
        // One chunk of each kind is built; the third argument is the turn, 1 for left and -1 for
        // right.
        generator.chunks = new List<ChunkInfo>
        {
            Chunk("StartChunk", ChunkInfo.ChunkType.Start, 0),
            Chunk("Straight", ChunkInfo.ChunkType.Track, 0),
            Chunk("LeftTurn", ChunkInfo.ChunkType.Track, 1),
            Chunk("RightTurn", ChunkInfo.ChunkType.Track, -1),
            Chunk("CheckpointChunk", ChunkInfo.ChunkType.Checkpoint, 0),
            Chunk("FinishChunk", ChunkInfo.ChunkType.Finish, 0),
        };

        GameObject scenery = Engine.Prefab("Scenery");
        generator.ambientChunks = new List<AmbientChunk> { scenery.AddComponent<AmbientChunk>() };
        // The scenery is 6 by 6 by 4 as seen, while its collider child on the
        // AmbientChunkCollision layer is 8 by 8 by 4.
        Visual(scenery, Box(new Vector3(-3, 0, -3), new Vector3(3, 4, 3)), "Tree");
        Collider(Child(scenery.transform, "Collider"), Box(new Vector3(-4, 0, -4), new Vector3(4, 4, 4)), "AmbientChunkCollision", false);

        generator.minChunkCollider = Engine.Prefab("MinChunkCollider");
        // Covers x from -9.5 to 9.5 and z from -9.5 to -0.5. That is half the depth of a chunk's
        // own size collider, which reaches -19.5, and both stay 0.5 inside a tile's edges.
        Collider(generator.minChunkCollider, Box(new Vector3(-9.5f, 0, -9.5f), new Vector3(9.5f, 2, -0.5f)), "ChunkSizeCollision", false);
        generator.trackCenter = Child(root.transform, "Track Center");
        generator.trackCamera = Child(root.transform, "Camera");
        // Only the components are added here; no target or values are set on them.
        generator.trackCamera.AddComponent<CinemachineVirtualCamera>();
        generator.trackCamera.AddComponent<CinemachineFollowZoom>();
    }

    /// <summary>
    /// A 20 by 20 tile whose road, a solid collider that the car rests on, enters at its origin and
    /// runs along -Z; a turn (1 left, -1 right) leaves by the side. The nested Path points follow the
    /// road; the first one's x scale is the road's half-width, which the points below it share.
    /// </summary>
    static ChunkInfo Chunk(string name, ChunkInfo.ChunkType type, int turn)
    {
        GameObject root = Engine.Prefab(name);
        var info = root.AddComponent<ChunkInfo>();
        info.type = type;
        // Straight chunks exit at (0, 0, -20) facing the way they entered. A left turn (turn 1)
        // exits at (10, 0, -10) turned -90 degrees about y, and a right turn exits at (-10, 0,
        // -10) turned 90.
        info.exitPosition = turn == 0 ? new Vector3(0, 0, -20) : new Vector3(10 * turn, 0, -10);
        info.exitRotation = Quaternion.Euler(0, -90 * turn, 0);
        // Two ambient slots sit 15 units to each side at mid-tile depth, which is 5 beyond the
        // tile's side edges.
        info.ambientPositions = new List<Vector3> { new Vector3(15, 0, -10), new Vector3(-15, 0, -10) };
        info.ambientRotations = new List<Quaternion> { Quaternion.identity, Quaternion.identity };
        info.ambientTypes = new List<AmbientChunk.SideType> { AmbientChunk.SideType.RaceFlat, AmbientChunk.SideType.RaceFlat };
        // A 20 by 20 slab 0.1 thick whose top is at y 0, used both as the visible road and as the
        // solid collider.
        Mesh road = Box(new Vector3(-10, -0.1f, -20), new Vector3(10, 0, 0));
        Visual(root, road, "Road");
        Collider(root, road, "Default", false);
        Collider(Child(root.transform, "ChunkCollider"), Box(new Vector3(-9.5f, 0, -19.5f), new Vector3(9.5f, 2, -0.5f)), "ChunkSizeCollision", false);

        const float halfWidth = 4f;
        // Both turn points lie 10 units from (10 * turn, 0, 0). For a left turn, (1.34 - 10)
        // squared plus 5 squared is 100, and (5 - 10) squared plus 8.66 squared is about 100.
        Vector3[] points = turn == 0
            ? new[] { new Vector3(0, 0, -5), new Vector3(0, 0, -15) }
            : new[] { new Vector3(1.34f * turn, 0, -5), new Vector3(5 * turn, 0, -8.66f) };
        Transform path = Child(root.transform, "Path", points[0]).transform;
        path.localScale = new Vector3(halfWidth, 1, 1);
        Vector3 step = points[1] - points[0];
        // The child's x is divided by halfWidth to undo the parent's x scale. For a left turn the
        // step is (3.66, 0, -3.66); it is stored as (0.915, 0, -3.66) and scaled back to 3.66.
        Child(path, "Path", new Vector3(step.x / halfWidth, step.y, step.z));

        if (type == ChunkInfo.ChunkType.Checkpoint)
        {
            GameObject trigger = Child(root.transform, "CheckpointTrigger", new Vector3(0, 0, -10));
            // The trigger box is 10 wide, 3 tall and 2 deep, centred across the road at mid-tile.
            Collider(trigger, Box(new Vector3(-5, 0, -1), new Vector3(5, 3, 1)), "Default", true);
            // The spawn point sits 3 units past the trigger at height 0.8 and is turned 180
            // degrees. At that height the car's collider bottom at -0.8 lands on the road top at y
            // 0.
            Transform spawn = Child(root.transform, "SpawnPos", new Vector3(0, 0.8f, -13)).transform;
            spawn.localRotation = Quaternion.Euler(0, 180, 0);
            trigger.AddComponent<TrackCheckpointTrigger>().spawnPos = spawn;
        }
        else if (type == ChunkInfo.ChunkType.Finish)
        {
            GameObject trigger = Child(root.transform, "FinishTrigger", new Vector3(0, 0, -10));
            Collider(trigger, Box(new Vector3(-5, 0, -1), new Vector3(5, 3, 1)), "Default", true);
            trigger.AddComponent<TrackFinishTrigger>();
        }
        return info;
    }

    static void TimeTrial()
    {
        // The time trial builds the track on a plain scene object instead of a prefab and adds no
        // music player.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Track(new GameObject("Track"));
        var car = new GameObject("Car");
        // Placed at the same height of 0.8 and with the same 180-degree turn as a checkpoint's
        // spawn point.
        car.transform.position = new Vector3(0f, 0.8f, -7.1f);
        car.transform.rotation = Quaternion.Euler(0, 180, 0);
        ArcadeCarController controller = Car(car);
        // The controller keeps the car still until EnableDriving is called; EnableDrive is given
        // both the car and that controller.
        var drive = car.AddComponent<EnableDrive>();
        drive.player = car;
        drive.controller = controller;

        Transform canvas = new GameObject("Canvas").transform;
        Label(canvas, "RaceStart").gameObject.AddComponent<RaceStartUI>();
        Text racing = Label(canvas, "RacingTime");
        // RacingTime and RaceFinished start with their Text disabled, so the show command leaves
        // them out until they are enabled.
        racing.enabled = false;
        racing.gameObject.AddComponent<RacingUI>();
        Text finished = Label(canvas, "RaceFinished");
        finished.enabled = false;
        finished.gameObject.AddComponent<RaceFinishedUI>().textObject = finished;
        Text speed = Label(canvas, "Speed");
        speed.gameObject.AddComponent<CurrentSpeed>().player = controller;
        Text timer = Label(canvas, "GameTimer");
        var countdown = timer.gameObject.AddComponent<Conterdown>();
        // A 180-second countdown that writes to the GameTimer label and holds an inactive GameOver
        // image.
        countdown.CountDownTime = 180;
        countdown.GameCountTimeText = timer;
        countdown.gameOverImage = Child(canvas, "GameOver");
        countdown.gameOverImage.AddComponent<Image>();
        countdown.gameOverImage.SetActive(false);

        new GameObject("PlayerData").AddComponent<PlayerDataHandler>();
        new GameObject("CheckPoints").AddComponent<CheckPointBehaviour>();
        var path = new GameObject("TrackPath");
        path.AddComponent<PathCreator>();
        path.AddComponent<TrackPathTest>();

        var curve = new GameObject("CurveTest");
        curve.AddComponent<MeshFilter>().mesh = Box(new Vector3(-0.5f, 0, -0.5f), new Vector3(0.5f, 1, 0.5f));
        curve.AddComponent<CurveTest>().vertexObj = Engine.Prefab("VertexMarker");

        var collision = new GameObject("CollisionTest");
        collision.transform.position = new Vector3(0, 1, -10);
        // A solid 4 by 2 by 4 box centred 1 unit up, so its bottom is at y 0, level with the road
        // top.
        Collider(collision, Box(new Vector3(-2, -1, -2), new Vector3(2, 1, 2)), "Default", false);
        collision.AddComponent<collisionTestScript>();
    }

    static void ResultPage()
    {
        var loader = new GameObject("SceneLoader").AddComponent<LoadScene>();
        Transform canvas = new GameObject("Canvas").transform;
        Label(canvas, "resultText", "Results");
        // The lambda captures the loader built above, so clicking Menu loads MainMenu through it.
        Button(canvas, "Menu", () => loader.LoadSceneByName("MainMenu"));
    }
}
