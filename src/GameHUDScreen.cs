/*
 * Updates the racing HUD: the current lap time and split as minutes:seconds.milliseconds, the
 * racing player's name, and the names on a leaderboard panel whose rows already exist.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GameHUDScreen : UIScreen
{
    public TextMeshProUGUI scoreText;
    public TextMeshProUGUI splitText;
    public TextMeshProUGUI currentRacingPlayerText;
    public Transform leaderboardPanel;
    public GameObject leaderboardEntryPrefab;

    public void UpdateScore(int score)
    {
        scoreText.text = score.ToString();
    }
    
    public void UpdateTime(double time)
    {
        // Example: 75.25 s shows as 1:15.250. The m format is the minutes part only, so hours are
        // not shown.
        TimeSpan race = TimeSpan.FromSeconds(time);
        scoreText.text = race.ToString(@"m\:ss\.fff");
    }

    public void UpdateSplitTime(double time)
    {
        TimeSpan race = TimeSpan.FromSeconds(time);
        splitText.text = race.ToString(@"m\:ss\.fff");
    }

    public void UpdateCurrentPlayer(string currentPlayerName)
    {
        currentRacingPlayerText.text = currentPlayerName;
    }

    public void UpdateLeaderboard(List<Competitor> sortedCompetitors)
    {
        // Reuses panel children by index, so the panel needs at least as many rows as there are
        // competitors. Rows beyond the count are not touched and keep their old names.
        for (int i = sortedCompetitors.Count - 1; i >= 0; i--)
        {
            Transform entry = this.leaderboardPanel.GetChild(i);
            TextMeshProUGUI[] texts = entry.GetComponentsInChildren<TextMeshProUGUI>();
            texts[1].text = sortedCompetitors[i].profile.name;
        }
    }
}
