/*
 * Holds the state of one race. A Competitor carries a profile, its remaining tries and its best
 * Lap; a Lap collects time, checkpoint count and recorded car frames. Race keeps the remaining
 * competitors ranked by best time, plus the eliminated ones. The ranking also sets the turn order,
 * since the current competitor is the first one without a lap. It is re-sorted after each finished
 * lap, and tail competitors with no tries left move to eliminated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Competitor
{
    public PlayerProfile profile;
    //how many attempts this competitor is owed
    public int tries;
    public bool lapCompleted;
 
    public Lap bestLap;

    //current ranking in the latest completed lap
    public int ranking;
    
    public Competitor(PlayerProfile profile, int tries)
    {
        this.profile = profile;
        this.tries = tries;
        this.lapCompleted = false;
    }
}

public class Lap
{
    public double time;
    public List<double> splitTimes;
    //keep count of the reached checkpoints for validity
    public int checkpointsReached;
    public List<RecordingFrame> recordingFrames;

    public Lap()
    {
        this.time = 0;
        this.checkpointsReached = 0;
        this.recordingFrames = new List<RecordingFrame>();
    }
}

/// <summary>
/// One sampled pose of the car. The second constructor copies another frame's values.
/// </summary>
public class RecordingFrame
{
    public Vector3 position;
    public Quaternion rotation;

    public RecordingFrame(Vector3 position, Quaternion rotation)
    {
        this.position = position;
        this.rotation = rotation;
    }

    public RecordingFrame(RecordingFrame frame)
    {
        this.position = frame.position;
        this.rotation = frame.rotation;
    }
}

public class Race
{
    //the overall ranking
    public List<Competitor> competitors;
    public List<Competitor> eliminated;
    
  
    public int bestLap;
    
    /// <summary>
    /// The checkpoints a lap must reach before the finish counts. It starts at 0 and the match
    /// fills it in as checkpoints register.
    /// </summary>
    public int numberOfCheckpoints;

    /// <summary>
    /// Every player starts with 3 tries and no lap, in the given order.
    /// </summary>
    public Race(List<PlayerProfile> players)
    {
        this.numberOfCheckpoints = 0;
        this.competitors = new List<Competitor>();
        this.eliminated = new List<Competitor>();
        foreach (PlayerProfile player in players)
        {
            this.competitors.Add(new Competitor(player, 3));
        }
    }

    /// <summary>
    /// Keeps the profiles in the given order but drops their laps and resets tries to 3, so the
    /// previous ranking becomes the new turn order.
    /// </summary>
    public Race(List<Competitor> oldRanking)
    {
        this.numberOfCheckpoints = 0;
        this.competitors = new List<Competitor>();
        this.eliminated = new List<Competitor>();
        foreach (Competitor competitor in oldRanking)
        {
            this.competitors.Add(new Competitor(competitor.profile, 3));
        }
    }

    /// <summary>
    /// Checks every competitor except the last in the list. Example: A and B with times and C
    /// without returns true; C is then the one racing.
    /// </summary>
    public bool AllCompetitorsHaveTime()
    {
        for (int i = 0; i < this.competitors.Count - 1; i++)
        {
            if (!competitors[i].lapCompleted)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Scans upward from the bottom of the ranking to the first completed lap, which after sorting
    /// is the slowest time. With no completed lap it returns 1000000.
    /// </summary>
    public double GetSlowestTime()
    {
        for (int i = this.competitors.Count - 1; i >= 0; i--)
        {
            if (competitors[i].lapCompleted)
            {
                return competitors[i].bestLap.time;
            }
        }

        return 1000000;
    }
    
    //whoever has no time on their turn, is the current competitor
    public Competitor GetCurrentCompetitor()
    {
        for (int i = 0; i < this.competitors.Count; i++)
        {
            if (!competitors[i].lapCompleted)
            {
                return competitors[i];
            }
        }
        return this.competitors[this.competitors.Count - 1];
    }

    /// <summary>
    /// The 1-based position of the current competitor, or Count when every competitor has a lap.
    /// </summary>
    public int GetCurrentCompetitorRank()
    {
        for (int i = 0; i < this.competitors.Count; i++)
        {
            if (!competitors[i].lapCompleted)
            {
                return i + 1;
            }
        }
        return this.competitors.Count;
    }

    public bool SurvivedElimination(Lap lap)
    {
        Competitor currentCompetitor = this.GetCurrentCompetitor();
        int rank = this.GetCurrentCompetitorRank();
        // rank becomes the place the new lap would take: the first competitor with no lap or a
        // slower best lap. Example: best laps of 50 s and 60 s and a 55 s lap give rank 2.
        for (int i = 0; i < competitors.Count; i++)
        {
            if (!competitors[i].lapCompleted || competitors[i].bestLap.time > lap.time)
            {
                rank = i + 1;
                break;
            }
        }
        
        // Only an improvement replaces the best lap, so a slower retry leaves the record as it
        // was.
        if (!currentCompetitor.lapCompleted || currentCompetitor.bestLap.time > lap.time)
        {
            currentCompetitor.bestLap = lap;
            currentCompetitor.lapCompleted = true;
        }

        // A competitor who has spent every try but placed above last place gets one more try, so
        // the filter below does not remove them.
        if (currentCompetitor.tries == 0 && rank < competitors.Count)
        {
            currentCompetitor.tries += 1;
        }
        competitors.Sort(SortCompetitorsByTime);
        FilterCompetitorsWithNoTries();

        // Compared with the count after filtering. Example: 3 competitors and a lap placed 3rd
        // with no tries left; that tail entry is removed, leaving 2, and 3 <= 2 is false.
        return rank <= competitors.Count;
    }

    /// <summary>
    /// Only trims from the end, and stops at the first tail competitor who still has tries.
    /// Example: tries of [2, 0, 1, 0] remove only the last competitor.
    /// </summary>
    public void FilterCompetitorsWithNoTries()
    {
        while (competitors.Count > 0 && this.competitors[competitors.Count - 1].tries <= 0)
        {
            this.eliminated.Add(this.competitors[competitors.Count - 1]);
            this.competitors.RemoveAt(competitors.Count - 1);
        }
    }

    /// <summary>
    /// Eliminated and remaining competitors together, sorted by best lap with the lap-less ones
    /// last.
    /// </summary>
    public List<Competitor> GetCompleteLeaderboard()
    {
        List<Competitor> newCompetitors = new List<Competitor>();

        foreach (Competitor competitor in this.eliminated)
        {   
            newCompetitors.Add(competitor);
        }
        foreach (Competitor competitor in competitors)
        {
            newCompetitors.Add(competitor);
        }
        
        newCompetitors.Sort(SortCompetitorsByTime);
        return newCompetitors;
    }

    /// <summary>
    /// Orders by best lap time, fastest first, and puts completed laps before competitors without
    /// one.
    /// </summary>
    private static int SortCompetitorsByTime(Competitor c1, Competitor c2)
    {
        if (!c1.lapCompleted)
        {
            // Two competitors without a lap keep their order.
            return c2.lapCompleted ? 1 : 0;
        }

        if (!c2.lapCompleted)
        {
            return -1;
        }
        
        return c1.bestLap.time.CompareTo(c2.bestLap.time);
    }
}
