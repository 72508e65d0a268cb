/*
 * Records a split time for the current player whenever the next checkpoint in track order is
 * reached. The queue of checkpoint chunks is built from the children of the object named "Track"
 * that carry a ChunkInfo of type Checkpoint, in child order. It is built on the map-generated
 * event, or in Start if that event has not already built it. Each reached-checkpoint event is
 * checked against the head of the queue, so a checkpoint hit out of order or a second time adds no
 * split.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckPointBehaviour : MonoBehaviour
{
    Queue<GameObject> checkPoints;

    void Start()
    {
        // The map-generated event may already have filled the queue before Start runs, so it is
        // only rebuilt when still missing.
        if (checkPoints == null)
        {
            InitializeCheckPointHandling();
        }
    }

    void Update()
    {
    }

    private void OnEnable()
    {
        TrackGenerator.OnMapGenerated += InitializeCheckPointHandling;
        TrackCheckpointTrigger.reachedCheckpoint += OnReachedCheckpoint;
    }

    private void OnDisable()
    {
        TrackGenerator.OnMapGenerated -= InitializeCheckPointHandling; 
        TrackCheckpointTrigger.reachedCheckpoint -= OnReachedCheckpoint;
    }

    /// <summary>
    /// A checkpoint reports its spawn point, which sits in the checkpoint's chunk.
    /// </summary>
    void OnReachedCheckpoint(Transform spawnPos)
    {
        // The spawn point's parent is the chunk GameObject, which is what the queue holds.
        SplitTime(spawnPos.parent.gameObject);
    }

    void InitializeCheckPointHandling()
    {
        checkPoints = new Queue<GameObject>();

        foreach(Transform _chunk in GameObject.Find("Track").transform)
        {
            ChunkInfo chunk;
            if(_chunk.gameObject.TryGetComponent(out chunk))
            {
                if(chunk.type == ChunkInfo.ChunkType.Checkpoint)
                {
                    checkPoints.Enqueue(_chunk.gameObject);
                }
            }
        }
    }

    void SplitTime(GameObject checkpoint)
    {
        if (checkPoints.Peek() == checkpoint)
        {
            checkPoints.Dequeue();
            // The split is whatever the shared race clock reads at this moment.
            PlayerDataHandler.CurrentPlayer().splits.Add(RacingUI.RacingTime);
        }
    }

}
