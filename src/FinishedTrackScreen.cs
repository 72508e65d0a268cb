/*
 * Shows the final leaderboard of a track. Restart clears the rows on the panel, and SetLeaderboard
 * adds one prefab row per competitor in the given order, with rank, best lap time and name.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class FinishedTrackScreen : UIScreen
{
    public Transform leaderboardPanel;
    public GameObject leaderboardEntryPrefab;
    public void Restart()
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

    public void SetLeaderboard(List<Competitor> sortedCompetitors)
    {
        Restart();
        int rank = 1;
        foreach(Competitor competitor in sortedCompetitors)
        {
            GameObject entry = Instantiate(this.leaderboardEntryPrefab, leaderboardPanel);
            // Texts come in hierarchy order, so the prefab must hold rank, time and name in that
            // order. A competitor without a best lap keeps the prefab's own time text.
            TextMeshProUGUI[] texts = entry.GetComponentsInChildren<TextMeshProUGUI>();
            
            texts[0].text = rank + "";
            rank += 1;
            if (competitor.bestLap != null)
            {
                TimeSpan race = TimeSpan.FromSeconds(competitor.bestLap.time);
                texts[1].text = race.ToString(@"m\:ss\.fff");
            }
            texts[2].text = competitor.profile.name;
        }
    }
}
