/*
 * Builds single components by hand, without loading a scene, and checks them on their own: a
 * StartLight fading between its colours, and a leaderboard row showing a Competitor. Each test
 * calls Engine.Reset first and sets every field the component reads.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartsTests
{
    [Fact]
    public void AStartLightFadesToItsOnColourAndBack()
    {
        Engine.Reset();
        GameObject prefab = Engine.Prefab("StartLight");
        // The shared material stays white, because the light colours its renderer's own material
        // instance.
        var shared = new Material("Lamp");
        MeshRenderer lamp = prefab.AddComponent<MeshRenderer>();
        lamp.sharedMaterials = new[] { shared };
        StartLight light = prefab.AddComponent<StartLight>();
        light.lightRenderer = lamp;
        light.spotlight = prefab.AddComponent<Light>();
        light.OffColor = new Color(0, 0, 0);
        light.OnColor = new Color(0, 1, 0);
        light.Speed = 2;

        StartLight placed = Object.Instantiate(light);
        // One frame runs the copy's start-up before enableLight is called.
        Engine.Frame();
        placed.enableLight();
        Engine.Run(0.25f);
        // At Speed 2, a quarter second is halfway: 0.25 × 2 = 0.5 green.
        Assert.Equal(0.5f, placed.lightRenderer.material.color.g, 1);
        Engine.Run(0.5f);
        Assert.Equal(new Color(0, 1, 0), placed.lightRenderer.material.color);
        Assert.Equal(new Color(0, 1, 0), placed.lightRenderer.material.GetColor("_EmissionColor"));
        // Fully on, the spotlight intensity is 2 and the emission matches the colour.
        Assert.Equal(2f, placed.spotlight.intensity);
        Assert.Equal(Color.white, shared.color);

        placed.disableLight();
        Engine.Run(1);
        // One second after disableLight, the lamp is back at OffColor and the spotlight at 0.
        Assert.Equal(new Color(0, 0, 0), placed.lightRenderer.material.color);
        Assert.Equal(0f, placed.spotlight.intensity);
    }

    [Fact]
    public void ALeaderboardRowShowsACompetitorAndTheirBestTime()
    {
        Engine.Reset();
        var row = new GameObject("Row");
        var entry = row.AddComponent<LeaderBoardEntry>();
        entry.playerName = row.AddComponent<Text>();
        entry.placing = new GameObject("placing").AddComponent<Text>();
        entry.tries = new GameObject("tries").AddComponent<Text>();
        entry.bestTime = new GameObject("bestTime").AddComponent<Text>();
        entry.colorArea = row.AddComponent<Image>();

        var competitor = new Competitor(new PlayerProfile { name = "Red", color = new Color(1, 0, 0) }, 3);
        // The placing comes from the argument; tries and colour come from the competitor, and the
        // time shows dashes while no lap is completed.
        entry.UpdateEntry(competitor, 2);
        Assert.Equal("Red", entry.playerName.text);
        Assert.Equal("2", entry.placing.text);
        Assert.Equal("3", entry.tries.text);
        Assert.Equal(new Color(1, 0, 0), entry.colorArea.color);
        Assert.Equal("--:--,--", entry.bestTime.text);

        competitor.lapCompleted = true;
        competitor.bestLap = new Lap { time = 75.456 };
        entry.UpdateEntry(competitor, 1);
        // 75.456 seconds shows as 1:15,45; the hundredths are cut off, not rounded.
        Assert.Equal("1:15,45", entry.bestTime.text);
    }
}
