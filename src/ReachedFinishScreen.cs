/*
 * Fills the screen shown after a lap ends: a message with the lap time, and a rebuilt leaderboard
 * of every competitor. Each row shows rank, best time or "RUNNING..." for a competitor without
 * one, and name.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ReachedFinishScreen : UIScreen
{
    public Transform leaderboardPanel;
    public GameObject leaderboardEntryPrefab;
    public TextMeshProUGUI bestLapText;
    public TextMeshProUGUI playerActionText;

    void Restart()
    {
        // Destroy takes effect after the current frame, so the old rows stay children while the
        // loop walks them.
        if (leaderboardPanel.childCount > 0)
        {
            foreach (Transform child in leaderboardPanel)
            {
                Destroy(child.gameObject);   
            }
        }
    }
    
    public void SetLeaderboard(List<Competitor> completeLeaderboard)
    {
        Restart();
        if (completeLeaderboard.Count >= 1)
        {
            int rank = 1;
            foreach (Competitor competitor in completeLeaderboard)
            {
                GameObject entry = Instantiate(this.leaderboardEntryPrefab, leaderboardPanel);
                // Relies on the prefab's text order: rank, then time, then name.
                TextMeshProUGUI[] texts = entry.GetComponentsInChildren<TextMeshProUGUI>();
            
                texts[0].text = rank + "";
                rank += 1;
                if (competitor.bestLap != null)
                {
                    TimeSpan race = TimeSpan.FromSeconds(competitor.bestLap.time);
                    texts[1].text = race.ToString(@"m\:ss\.fff");   
                }
                else
                {
                    texts[1].text = "RUNNING...";
                }
                texts[2].text = competitor.profile.name;
            }   
        }
    }

    public void SetTexts(String playerActionText, double time)
    {
        this.playerActionText.text = playerActionText;
        TimeSpan race = TimeSpan.FromSeconds(time);
        // Example: 83.5 s shows as 1:23.500. The format has no hours part, so only the minutes
        // within the hour appear.
        bestLapText.text = race.ToString(@"m\:ss\.fff");
    }
}
