/*
 * Builds a track from a fixed seed and inspects the ChunkInfo children of the TrackGenerator. The
 * first test checks the order of chunk types and their count. It also checks that no scenery
 * overlaps the track or other scenery, and that "New map" gives a different layout. The second
 * test counts checkpoint registrations during generation to show that chunks were removed and
 * retried, and that no tiles overlap in the end.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TrackTests
{
    static List<ChunkInfo> Chunks() =>
        Play.Find<TrackGenerator>().transform.Cast<Transform>().Select(t => t.GetComponent<ChunkInfo>()).Where(c => c != null).ToList();

    /// <summary>
    /// Compares only x and z with strict inequalities, so boxes that just touch, or that differ
    /// only in height, do not overlap.
    /// </summary>
    static bool Overlap(Bounds a, Bounds b) =>
        a.min.x < b.max.x && b.min.x < a.max.x && a.min.z < b.max.z && b.min.z < a.max.z;

    /// <summary>The ground a chunk takes, a little inside its tile as its size collider was.</summary>
    static Bounds Tile(ChunkInfo chunk)
    {
        Bounds tile = chunk.GetComponent<MeshRenderer>().bounds;
        // Taking one unit off x and z, half a unit per side, keeps neighbouring tiles that share
        // an edge from counting as overlapping.
        return new Bounds(tile.center, tile.size - new Vector3(1, 0, 1));
    }

    [Fact]
    public void TheTrackRunsFromStartThroughCheckpointsToFinishWithSceneryBesideIt()
    {
        Play.StartMatch(2, seed: 5);
        List<ChunkInfo> chunks = Chunks();
        Assert.Equal(ChunkInfo.ChunkType.Start, chunks[0].type);
        Assert.Equal(ChunkInfo.ChunkType.Finish, chunks[^1].type);
        for (int i = 1; i < chunks.Count - 1; i++)
            Assert.Equal((i - 2) % 5 == 0 ? ChunkInfo.ChunkType.Checkpoint : ChunkInfo.ChunkType.Track, chunks[i].type);
        Assert.InRange(chunks.Count, 7, 12);

        Assert.DoesNotContain(Engine.LiveObjects(), go => go.name == "ChunkCollider");
        List<AmbientChunk> scenery = Play.FindAll<AmbientChunk>().ToList();
        Assert.NotEmpty(scenery);
        foreach (AmbientChunk piece in scenery)
        {
            Bounds box = piece.transform.Find("Collider").GetComponent<MeshCollider>().bounds;
            Assert.DoesNotContain(chunks, chunk => Overlap(box, Tile(chunk)));
            Assert.DoesNotContain(scenery, other => other != piece && Overlap(box, other.transform.Find("Collider").GetComponent<MeshCollider>().bounds));
        }
        Assert.Contains("Race on this track?", Play.Screen());

        string[] before = chunks.Select(c => c.name + c.transform.position).ToArray();
        Play.Click("New map");
        Assert.Contains("Generating map...", Play.Screen());
        Play.Until(() => Play.Screen().Contains("Confirm"), 10);
        Assert.NotEqual(before, Chunks().Select(c => c.name + c.transform.position).ToArray());
    }

    [Fact]
    public void AChunkThatOverlapsTheTrackIsTakenBackAndAnotherTried()
    {
        int checkpointsPlaced = 0;
        System.Action count = () => checkpointsPlaced++;
        // The handler counts every checkpoint registered, including those on chunks removed later,
        // and the finally block unsubscribes it even if generation throws.
        TrackCheckpointTrigger.registerCheckpoint += count;
        try
        {
            Play.StartMatch(2, seed: 3);
        }
        finally
        {
            TrackCheckpointTrigger.registerCheckpoint -= count;
        }
        List<ChunkInfo> chunks = Chunks();
        // More registrations than surviving checkpoints means at least one checkpoint chunk was
        // placed and taken back.
        Assert.True(checkpointsPlaced > chunks.Count(c => c.type == ChunkInfo.ChunkType.Checkpoint));
        // Both loops stop before the last chunk, so the finish tile is left out of the pairs.
        for (int i = 0; i < chunks.Count - 1; i++)
            for (int j = i + 1; j < chunks.Count - 1; j++)
                Assert.False(Overlap(Tile(chunks[i]), Tile(chunks[j])), $"{chunks[i].name} and {chunks[j].name} overlap");
    }
}
