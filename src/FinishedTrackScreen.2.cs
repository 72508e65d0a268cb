using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FinishedTrackScreen : UIScreen
{
   public LeaderBoardEntry leaderboardEntryPrefab;
   public GameObject		   leaderboardParent;
   private List<LeaderBoardEntry> leaderBoardEntries;

   /// <summary>
   /// Reuses existing rows and only creates or destroys the difference. Placings follow the order
   /// of the list passed in.
   /// </summary>
   public void SetLeaderboard(List<Competitor> competitors)
   {
		if (leaderBoardEntries == null)
		{
			leaderBoardEntries = new List<LeaderBoardEntry>();
		}

		// Surplus rows are trimmed from the end, so row indices keep matching competitor
		// positions.
		while(leaderBoardEntries.Count > competitors.Count)
		{
			Destroy(leaderBoardEntries[leaderBoardEntries.Count-1].gameObject);
			leaderBoardEntries.RemoveAt(leaderBoardEntries.Count-1);
		}

		int count = 0;
		foreach(Competitor competitor in competitors)
		{
			// True when no row exists yet for this index. New rows are appended in order, so index
			// count is valid afterwards.
			if (leaderBoardEntries.Count-1 < count)
			{
				GameObject entryObject = Instantiate(leaderboardEntryPrefab.gameObject);
				entryObject.transform.SetParent(leaderboardParent.transform);

				RectTransform transform   = entryObject.GetComponent<RectTransform>();
				transform.anchorMin = new Vector2(0,1);
				transform.anchorMax = new Vector2(0,1);
				transform.localScale      = Vector3.one;
				transform.localRotation   = Quaternion.identity;
				// Rows stack 50 px apart below the top-left anchor; the third row sits at y = 50.
				transform.localPosition   = new Vector3(-170, 150 - 50* (count), 0);

				LeaderBoardEntry entry    = entryObject.GetComponent<LeaderBoardEntry>();
				entry.UpdateEntry(competitor, count+1);
				leaderBoardEntries.Add(entry);
			}

			leaderBoardEntries[count].UpdateEntry(competitor, count+1);

			count++;
		}
	}

}
