/*
 * Tests Race directly, with no scene: how laps order competitors, how elimination picks who
 * leaves, and how time is formatted. Each lap goes to the current competitor, the first without a
 * time or the last once all have one, and SurvivedElimination re-sorts by best time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
    static Race NewRace(params string[] names) =>
        new Race(names.Select(n => new PlayerProfile { name = n }).ToList());

    static Lap Lap(double time) => new Lap { time = time };

    static string[] Names(IEnumerable<Competitor> competitors) => competitors.Select(c => c.profile.name).ToArray();

    [Fact]
    public void ANewLapTakesItsPlaceByTimeAndOnlyImprovesTheBest()
    {
        Race race = NewRace("A", "B", "C");
        // With no times, the slowest time is 1000000.
        Assert.Equal(1000000, race.GetSlowestTime());
        Assert.True(race.SurvivedElimination(Lap(30)));
        Assert.False(race.AllCompetitorsHaveTime());
        // A takes 30, then B takes 20 and moves ahead: B, A, C, with C still untimed.
        Assert.True(race.SurvivedElimination(Lap(20)));
        Assert.Equal(new[] { "B", "A", "C" }, Names(race.competitors));
        Assert.True(race.AllCompetitorsHaveTime());
        Assert.Equal(30, race.GetSlowestTime());

        Assert.Equal("C", race.GetCurrentCompetitor().profile.name);
        race.SurvivedElimination(Lap(25));
        // C's 25 places it between B's 20 and A's 30.
        Assert.Equal(new[] { "B", "C", "A" }, Names(race.competitors));

        // The last competitor is the current one once all have a time; a slower lap keeps the best.
        race.SurvivedElimination(Lap(40));
        // A is last and current; its 40 is slower, so its best stays 30.
        Assert.Equal(30, race.competitors[2].bestLap.time);
    }

    [Fact]
    public void ALapAboveLastGivesAnOutOfTriesCompetitorOneMoreTry()
    {
        Race race = NewRace("A", "B");
        race.SurvivedElimination(Lap(20));
        race.competitors[1].tries = 0;
        // B, at zero tries, laps 10 and moves past A, and is given 1 try.
        race.SurvivedElimination(Lap(10));
        Assert.Equal(new[] { "B", "A" }, Names(race.competitors));
        Assert.Equal(1, race.competitors[0].tries);

        race.competitors[1].tries = 0;
        // A is now last and out of tries; its 50 keeps it last, so it is eliminated and the call
        // returns false.
        Assert.False(race.SurvivedElimination(Lap(50)));
        Assert.Equal(new[] { "B" }, Names(race.competitors));
        Assert.Equal(new[] { "A" }, Names(race.eliminated));
    }

    [Fact]
    public void OnlyTheLastCompetitorsWithoutTriesAreEliminated()
    {
        Race race = NewRace("A", "B", "C", "D");
        race.competitors[0].tries = 0;
        race.competitors[2].tries = 0;
        race.competitors[3].tries = 0;
        race.FilterCompetitorsWithNoTries();
        // Only the run of tryless competitors at the end goes, from last: D then C. A stays
        // because B, behind it, still has tries.
        Assert.Equal(new[] { "A", "B" }, Names(race.competitors));
        Assert.Equal(new[] { "D", "C" }, Names(race.eliminated));
    }

    [Fact]
    public void TheCompleteLeaderboardMergesTheEliminatedByTimeAndStartsTheNextRace()
    {
        Race race = NewRace("A", "B", "C");
        race.SurvivedElimination(Lap(30));
        race.SurvivedElimination(Lap(20));
        race.competitors[0].tries = 0;
        race.competitors[1].tries = 0;
        race.competitors[2].tries = 0;
        race.FilterCompetitorsWithNoTries();
        // Every competitor is out, eliminated from last: C, A, B; reversed, that is B, A, C, the
        // board's order.
        race.eliminated.Reverse();
        List<Competitor> board = race.GetCompleteLeaderboard();
        Assert.Equal(new[] { "B", "A", "C" }, Names(board));

        Race next = new Race(board);
        Assert.Equal(new[] { "B", "A", "C" }, Names(next.competitors));
        // A race built from the board keeps its order and resets every competitor to 3 tries and
        // no completed lap.
        Assert.All(next.competitors, c => Assert.Equal(3, c.tries));
        Assert.All(next.competitors, c => Assert.False(c.lapCompleted));
    }

    [Fact]
    public void TimesAreShownAsMinutesSecondsAndHundredths()
    {
        Assert.Equal("1:15,45", Converter.FloatTimeToString(75.456f));
        Assert.Equal("0:05,07", Converter.FloatTimeToString(5.07f));
        Assert.Equal("1:15,45", Converter.DoubleTimeToString(75.456));
        // 720 seconds is 12:00,00; minutes keep counting, with no hours field.
        Assert.Equal("12:00,00", Converter.DoubleTimeToString(720));
    }
}
