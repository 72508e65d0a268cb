using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameHUDScreen : UIScreen
{
   public LeaderBoardEntry leaderBoardEntry;
   public Text			   currentTime;
   public Text			   splitTime;
   private List<LeaderBoardEntry> leaderBoardEntries;

	/// <summary>
	/// Same reuse scheme as the results leaderboard, but rows are parented to this screen at the
	/// HUD's upper left.
	/// </summary>
	public void UpdateLeaderboard(List<Competitor> competitors)
	{
		if (leaderBoardEntries == null)
		{
			leaderBoardEntries = new List<LeaderBoardEntry>();
		}

		while(leaderBoardEntries.Count > competitors.Count)
		{
			Destroy(leaderBoardEntries[leaderBoardEntries.Count-1].gameObject);
			leaderBoardEntries.RemoveAt(leaderBoardEntries.Count-1);
		}

		int count = 0;
		foreach(Competitor competitor in competitors)
		{
			if (leaderBoardEntries.Count-1 < count)
			{
				GameObject entryObject = Instantiate(leaderBoardEntry.gameObject);
				entryObject.transform.SetParent(this.transform);

				RectTransform transform   = entryObject.GetComponent<RectTransform>();
				transform.anchorMin = new Vector2(0,1);
				transform.anchorMax = new Vector2(0,1);
				transform.localScale      = Vector3.one;
				transform.localRotation   = Quaternion.identity;
				// Row n, counted from 0, sits at y = 430 - 50n; the fourth row sits at 280.
				transform.localPosition   = new Vector3(-880, 430 - 50* (count), 0);

				LeaderBoardEntry entry    = entryObject.GetComponent<LeaderBoardEntry>();
				entry.UpdateEntry(competitor, count+1);
				leaderBoardEntries.Add(entry);
			}

			// Refreshes reused rows; for a row just created it writes the same values again.
			leaderBoardEntries[count].UpdateEntry(competitor, count+1);

			count++;
		}
	}

	/// <summary>
	/// Both timers take the raw time and leave formatting to Converter.
	/// </summary>
	public void UpdateTime(double time)
	{
		currentTime.text = Converter.DoubleTimeToString(time);
	}
	public void UpdateSplitTime(double time)
	{
		splitTime.text = Converter.DoubleTimeToString(time);
	}
}
