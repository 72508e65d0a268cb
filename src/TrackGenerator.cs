/*
 * Builds a random track one chunk per timed step inside Update and backtracks when a new chunk
 * overlaps earlier ones. trackSteps holds the chain. A spawn-origin object marks where the next
 * chunk attaches and moves by each accepted chunk's exit offset. After a finish chunk is placed,
 * ambient chunks are added around one step per update, then the size colliders are removed.
 * Finally, a closed Bezier path is built from the chunks' Path children and OnMapGeneratedWithPath
 * and OnMapGenerated fire. cleanUp resets everything for a new run.
 */
using System.Collections.Generic;
using UnityEngine;
using PathCreation;

public class TrackGenerator : MonoBehaviour
{
    /// <summary>
    /// Represents one link of the chain. uncheckedChunks starts as every index of chunkOptions and
    /// shrinks as candidates are tried, so each candidate is placed at most once from this step.
    /// When the list empties, this step is removed in turn.
    /// </summary>
    public struct TrackStep{
        public GameObject collider;
        public ChunkInfo trackChunk;
        public int trackLength;
        public List<int> uncheckedChunks;
        public List<ChunkInfo> chunkOptions;
    }

    public List<ChunkInfo> chunks;
    public List<AmbientChunk> ambientChunks;
    public GameObject minChunkCollider;
    public GameObject trackCenter;
    public GameObject trackCamera;
    /// <summary>
    /// cleanUp draws the real length between these two values inclusive, for example 5 to 10. A
    /// step whose trackLength reaches it offers only finish chunks.
    /// </summary>
    public int minTrackLength = 5;
    public int maxTrackLength = 10;
    public int checkpointAfter = 5;


    private List<ChunkInfo> startChunks;
    private List<ChunkInfo> finishChunks;
    private List<ChunkInfo> checkpointChunks;
    private List<ChunkInfo> trackChunks;

    private GameObject trackChunkSpawnOrigin;

    private List<TrackStep> trackSteps;

    /// <summary>
    /// OnEnable replaces this with three fixed time steps; Update waits this long after each
    /// placement or ambient batch.
    /// </summary>
    private float updateRate = 0.5f;
    private bool generated = false;
    private double nextUpdate = 0;
    private int trackLength = 10;
    /// <summary>
    /// Set when the newest chunk overlaps or its step has run out of options; the next pass then
    /// removes the newest chunk.
    /// </summary>
    private bool chunkHasCollided = false;
    private bool placedAmbientChunks = false;
    /// <summary>
    /// Index of the next step whose ambient chunks are placed.
    /// </summary>
    private int atTrackChunk = 0;

    /// <summary>
    /// A minChunkCollider copy placed at the newest chunk's exit, kept only until that chunk is
    /// accepted or removed.
    /// </summary>
    private GameObject futureCollider;
    private Bounds boundingBox;

    public static System.Action OnMapGenerated;
    public static System.Action<BezierPath> OnMapGeneratedWithPath;
    public static System.Action OnGenerateNewTrack;

    /// <summary>
    /// Keeps the first generator created; later ones destroy themselves in Awake.
    /// </summary>
    private static GameObject instance;

    void OnEnable()
    {
        updateRate = Time.fixedDeltaTime * 3f;
        ChunkCollisionDetector.ChunkCollision += OnChunkCollision;
        OnGenerateNewTrack += generateNewTrack;
    }

    private void OnDisable()
    {
        ChunkCollisionDetector.ChunkCollision -= OnChunkCollision;
        OnGenerateNewTrack -= generateNewTrack;
    }

    // Start is called before the first frame update
    void Start()
    {
        cleanUp();
    }
    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
        if (instance == null)
            instance = gameObject;
        else
            Destroy(gameObject);
    }
    // Update is called once per frame
    void Update()
    {
        if (!generated && nextUpdate < Time.time)
        {
            // First pass: a random start chunk becomes step 0. Its collider becomes a trigger at
            // once and the spawn origin moves to its exit.
            if (trackSteps.Count == 0)
            {
                var rChunk = getRandomChunk(startChunks);
                var chunk = InstantiateAsChild(rChunk.gameObject, trackChunkSpawnOrigin.transform.position, trackChunkSpawnOrigin.transform.rotation);
                var chunkInfo = chunk.GetComponent<ChunkInfo>();
                var collider = chunk.transform.Find("ChunkCollider").gameObject;
                makeColliderTrigger(collider);
                updateSpawnOrigin(rChunk);
                addStep(chunkInfo, collider, 0);

            }
            else
            {
                var chunkCheckLayer = LayerMask.GetMask("ChunkSizeCollision");
                // Tests the newest chunk's size collider bounds, axis-aligned with identity
                // rotation, against the ChunkSizeCollision layer. That collider was disabled at
                // placement, so it cannot hit itself. A finish chunk is never treated as
                // colliding.
                var previousBounds = trackSteps[^1].collider.GetComponent<Collider>().bounds;
                if (Physics.CheckBox(previousBounds.center, previousBounds.extents, Quaternion.identity, chunkCheckLayer, QueryTriggerInteraction.Collide) 
                    && trackSteps[^1].trackChunk.type != ChunkInfo.ChunkType.Finish)
                {
                    chunkHasCollided = true;
                }

                if (chunkHasCollided)
                {
                    // Backtracks by dropping the newest chunk and its step, then rebuilding the
                    // spawn origin from the new last chunk's transform plus its exit. The dropped
                    // candidate's index was already removed from that step's options, so it is not
                    // retried.
                    if (trackSteps.Count > 1)
                    {
                        Destroy(trackSteps[^1].trackChunk.gameObject);
                        trackSteps.RemoveAt(trackSteps.Count - 1);
                        setSpawnOriginTransform(trackSteps[^1].trackChunk.gameObject);
                        updateSpawnOrigin(trackSteps[^1].trackChunk);
                        if (futureCollider != null)
                        {
                            Destroy(futureCollider);
                        }
                    }
                    else
                    {
                        // Step 0 is never removed.
                        Debug.Log("Something went wrong: deleted entire track");
                    }
                }
                else
                {
                    // Accepts the newest chunk: its size collider is enabled as a trigger so later
                    // chunks test against it, the future collider goes, and the spawn origin moves
                    // to its exit.
                    if (trackSteps.Count > 1)
                    {
                        trackSteps[^1].collider.GetComponent<Collider>().enabled = true;
                        makeColliderTrigger(trackSteps[^1].collider);
                        if (futureCollider != null)
                        {
                            Destroy(futureCollider);
                        }
                        setSpawnOriginTransform(trackSteps[^1].trackChunk.gameObject);
                        updateSpawnOrigin(trackSteps[^1].trackChunk);
                    }
                }

                if (trackSteps[^1].trackChunk.type == ChunkInfo.ChunkType.Finish)
                {
                    if (!placedAmbientChunks)
                    {
                        // Places ambient chunks for one step per timed update.
                        // EnableCollisionChecks fires before the batch is created, so the previous
                        // batch runs its one-time overlap test now, including against the new
                        // chunks' neighbours, while this batch is tested on the next pass. Only
                        // ambientChunks[0] is used, placed from the chunk's pose by
                        // ambientPositions[i] and ambientRotations[i] in local space.
                        if (atTrackChunk < trackSteps.Count)
                        {
                            if (AmbientChunk.EnableCollisionChecks != null)
                                AmbientChunk.EnableCollisionChecks();
                            for(int i = 0; i < trackSteps[atTrackChunk].trackChunk.ambientPositions.Count; i++)
                            {
                                if (ambientChunks.Count > 0)
                                {
                                    var chunk = InstantiateAsChild(ambientChunks[0].gameObject, trackSteps[atTrackChunk].trackChunk.gameObject.transform.position, trackSteps[atTrackChunk].trackChunk.gameObject.transform.rotation);
                                    chunk.transform.Translate(trackSteps[atTrackChunk].trackChunk.ambientPositions[i]);
                                    chunk.transform.Rotate(trackSteps[atTrackChunk].trackChunk.ambientRotations[i].eulerAngles);
                                }

                            }
                            nextUpdate = Time.time + updateRate;
                            atTrackChunk = atTrackChunk + 1;
                        }
                        else
                        {
                            // The last batch is checked too before the checks are switched off.
                            if (AmbientChunk.EnableCollisionChecks != null)
                                AmbientChunk.EnableCollisionChecks();
                            // nextUpdate is not advanced here, so the path is built on the very
                            // next frame.
                            if (AmbientChunk.DisableCollisionChecks != null)
                                AmbientChunk.DisableCollisionChecks();
                            placedAmbientChunks = true;
                        }
                    }
                    else
                    {
                        // Final pass: size colliders are destroyed, and waypoints come from every
                        // step except the first and last in chain order. For example, 8 steps give
                        // waypoints from steps 1 to 6. The path is closed.
                        foreach(var step in trackSteps)
                        {
                            Destroy(step.collider);
                        }
                        List<Transform> waypoints = new List<Transform>();
                        for (int i = 1; i< trackSteps.Count-1; i++)
                        {
                            addPathPoints(trackSteps[i].trackChunk.gameObject.transform, waypoints);
                        }
                        var path = new BezierPath(waypoints, true);
                        path.GlobalNormalsAngle = 90f;
                        generated = true;
                        if(OnMapGeneratedWithPath != null)
                            OnMapGeneratedWithPath(path);
                        if (OnMapGenerated != null)
                            OnMapGenerated();
                    }
                }
                else
                {
                    // All candidates from this step have failed, so it is flagged for removal,
                    // backtracking one level further.
                    if (trackSteps[^1].uncheckedChunks.Count == 0)
                    {
                        chunkHasCollided = true;
                    }
                    else
                    {
                        // Picks an untried candidate at random and removes it from the list before
                        // placing, so a failure is not repeated.
                        var randomIndex = UnityEngine.Random.Range(0, trackSteps[^1].uncheckedChunks.Count);
                        var chunkIndex = trackSteps[^1].uncheckedChunks[randomIndex];
                        trackSteps[^1].uncheckedChunks.RemoveAt(randomIndex);

                        var nextTrackChunk = trackSteps[^1].chunkOptions[chunkIndex];
                        var chunk = InstantiateAsChild(nextTrackChunk.gameObject, trackChunkSpawnOrigin.transform.position, trackChunkSpawnOrigin.transform.rotation);
                        chunkHasCollided = false;
                        var collider = chunk.transform.Find("ChunkCollider").gameObject;

                        // The new chunk's size collider stays disabled until it passes the overlap
                        // test on the next pass. The spawn origin is not moved yet, so the future
                        // collider is positioned from it by the new chunk's exitPosition and
                        // exitRotation.
                        collider.GetComponent<Collider>().enabled = false;
                        futureCollider = InstantiateAsChild(minChunkCollider, trackChunkSpawnOrigin.transform.position, trackChunkSpawnOrigin.transform.rotation);
                        futureCollider.transform.Translate(nextTrackChunk.exitPosition);
                        futureCollider.transform.Rotate(nextTrackChunk.exitRotation.eulerAngles);
                        // Each step's trackLength is one more than its predecessor's, which drives
                        // the checkpoint and finish choice in addStep.
                        addStep(chunk.GetComponent<ChunkInfo>(), collider, trackSteps[^1].trackLength + 1);
                        nextUpdate = Time.time + updateRate;
                    }
                }
            }

            // Recomputed on every pass until generation finishes, so the camera follows the
            // growing track.
            updateBoundingBox();
        }
    }

    /// <summary>
    /// Resets generation: RemoveAll clears ambient chunks, and every child is destroyed except
    /// Cinemachine virtual cameras and the object named Track Center. The chunk lists are then
    /// re-sorted, the spawn origin is recreated at this transform and a new length is drawn. Runs
    /// from Start and through OnGenerateNewTrack.
    /// </summary>
    public void cleanUp()
    {
        if(AmbientChunk.RemoveAll != null)
            AmbientChunk.RemoveAll();
        placedAmbientChunks = false;
        atTrackChunk = 0;
        foreach (Transform child in transform) // Foreach used to circumvent index changes when destroying
        {
            if (!child.gameObject.GetComponent<Cinemachine.CinemachineVirtualCamera>() 
                && child.gameObject.name != "Track Center")
            {
                Destroy(child.gameObject);
            }
        }
        trackSteps = new List<TrackStep>();
        futureCollider = null;
        sortChunksByType();
        if (trackChunkSpawnOrigin != null)
            DestroyImmediate(trackChunkSpawnOrigin);
        trackChunkSpawnOrigin = new GameObject("TrackChunkSpawnOrigin");
        trackChunkSpawnOrigin.transform.SetParent(transform);
        trackChunkSpawnOrigin.transform.position = transform.position;
        trackChunkSpawnOrigin.transform.rotation = transform.rotation;
        generated = false;
        chunkHasCollided = false;

        // The integer Range excludes its upper bound, so the + 1 makes maxTrackLength reachable.
        trackLength = UnityEngine.Random.Range(minTrackLength, maxTrackLength + 1);
    }

    void generateNewTrack()
    {
        cleanUp();
    }

    void OnChunkCollision(GameObject trigger, Collider collider)
    {
    }
    /// <summary>
    /// Follows a single chain of children whose names contain Path. At each level it takes the
    /// first match in child order, adds it, recurses into it and ignores the remaining siblings.
    /// For example, chunk &gt; PathA &gt; PathB yields PathA then PathB.
    /// </summary>
    void addPathPoints(Transform parent, List<Transform> waypoints)
    {
        foreach (Transform child in parent)
        {
            if (child.gameObject.name.Contains("Path"))
            {
                waypoints.Add(child);
                addPathPoints(child, waypoints);
                return;
            }
        }

    }
    /// <summary>
    /// Decides what may follow the new step. With checkpointAfter 5 and a length of 10, steps 1 and
    /// 6 offer checkpoints. Step 0 offers track chunks because (0 - 1) % 5 is -1 in C#, and steps 2
    /// to 5 and 7 to 9 offer track chunks too. Step 10 offers finish chunks.
    /// </summary>
    void addStep(ChunkInfo chunkInfo, GameObject collider, int trackLength)
    {
        TrackStep newStep = new TrackStep();
        newStep.collider = collider;
        newStep.trackChunk = chunkInfo;
        newStep.trackLength = trackLength;
        if (trackLength < this.trackLength)
        {
            if ((trackLength - 1) % checkpointAfter == 0)
            {
                newStep.chunkOptions = checkpointChunks;
            }
            else
            {
                newStep.chunkOptions = trackChunks;
            }
        }
        else
        {
            newStep.chunkOptions = finishChunks;
        }
        newStep.uncheckedChunks = createIndexList(newStep.chunkOptions.Count);
        trackSteps.Add(newStep);
    }

    /// <summary>
    /// Together with updateSpawnOrigin, rebuilds the attach point from a chunk's pose.
    /// </summary>
    void setSpawnOriginTransform(GameObject model)
    {
        trackChunkSpawnOrigin.transform.position = model.transform.position;
        trackChunkSpawnOrigin.transform.rotation = model.transform.rotation;
    }

    /// <summary>
    /// Translate and Rotate act in the origin's local space: it moves by the exit offset relative
    /// to the chunk's orientation first, then turns.
    /// </summary>
    void updateSpawnOrigin(ChunkInfo chunk)
    {
        trackChunkSpawnOrigin.transform.Translate(chunk.exitPosition);
        trackChunkSpawnOrigin.transform.Rotate(chunk.exitRotation.eulerAngles);
    }

    void updateBoundingBox()
    {
        var meshRenderer = GetComponentsInChildren<MeshRenderer>();
        // The box starts from the first renderer, not from the world origin.
        boundingBox = meshRenderer.Length > 0 ? meshRenderer[0].bounds : new Bounds();

        foreach (MeshRenderer renderer in meshRenderer)
        {
            boundingBox.Encapsulate(renderer.bounds);
        }
        // Zoom width covers the larger of the x size and the z size scaled by 16/9, times 0.75; a
        // 40 by 30 box gives max(40, 53.3) × 0.75 = 40.
        trackCenter.transform.position = boundingBox.center;
        trackCamera.GetComponent<Cinemachine.CinemachineFollowZoom>().m_Width = System.Math.Max(boundingBox.size.x, boundingBox.size.z*(16f/9f))*0.75f;
    }

    /// <summary>
    /// Unity only allows a MeshCollider to be a trigger when it is convex, so convex is set first.
    /// The Rigidbody is removed and a ChunkCollisionDetector is added.
    /// </summary>
    void makeColliderTrigger(GameObject collider)
    {
        Destroy(collider.GetComponent<Rigidbody>());
        var meshCollider = collider.GetComponent<MeshCollider>();
        meshCollider.convex = true;
        meshCollider.isTrigger = true;
        collider.AddComponent<ChunkCollisionDetector>();
    }

    /// <summary>
    /// Parents every spawned piece to the generator so cleanUp and updateBoundingBox reach it.
    /// </summary>
    GameObject InstantiateAsChild(GameObject gameObject, Vector3 position, Quaternion rotation)
    {
        var result = Instantiate(gameObject, position, rotation);
        result.transform.SetParent(transform);
        return result;
    }

    /// <summary>
    /// For example, 3 gives [0, 1, 2].
    /// </summary>
    List<int> createIndexList(int listSize)
    {
        List<int> list = new List<int>();
        for (int i = 0; i < listSize; i++)
        {
            list.Add(i);
        }
        return list;
    }

    ChunkInfo getRandomChunk(List<ChunkInfo> chunks)
    {
        return chunks[UnityEngine.Random.Range(0, chunks.Count)];
    }

    /// <summary>
    /// Re-sorting on each cleanUp picks up changes to the chunks list; a type missing from this
    /// switch would be dropped.
    /// </summary>
    void sortChunksByType()
    {
        startChunks = new List<ChunkInfo>();
        finishChunks = new List<ChunkInfo>();
        checkpointChunks = new List<ChunkInfo>();
        trackChunks = new List<ChunkInfo>();
        foreach (var chunk in chunks)
        {
            switch (chunk.type)
            {
                case ChunkInfo.ChunkType.Start:
                    startChunks.Add(chunk);
                    break;
                case ChunkInfo.ChunkType.Finish:
                    finishChunks.Add(chunk);
                    break;
                case ChunkInfo.ChunkType.Checkpoint:
                    checkpointChunks.Add(chunk);
                    break;
                case ChunkInfo.ChunkType.Track:
                    trackChunks.Add(chunk);
                    break;
            }
        }
    }
}
