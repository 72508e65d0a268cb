/*
 * Holds per-chunk data read by the track generator: the chunk's kind, the local offset and
 * rotation where the next chunk attaches, and parallel lists placing ambient side chunks by shared
 * index.
 */
using System.Collections.Generic;
using UnityEngine;


public class ChunkInfo : MonoBehaviour
{
    public enum ChunkType
    {
        Track,
        Start,
        Finish,
        Checkpoint
    }
    public enum SideType
    {
        RaceFlat
    }
    public ChunkType type;
    public SideType entryType;
    public Vector3 exitPosition;
    public Quaternion exitRotation;
    public List<Vector3> ambientPositions;
    public List<Quaternion> ambientRotations;
    public List<AmbientChunk.SideType> ambientTypes;
    public SideType exitType;
}
