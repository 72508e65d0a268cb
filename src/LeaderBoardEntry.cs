/*
 * Fills one leaderboard row from a competitor: name, rank, number of tries, colour and best lap
 * time.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardEntry : MonoBehaviour
{
   public Text playerName;
   public Text placing;
   public Text tries;
   public Image colorArea;
   public Text bestTime;

   public void UpdateEntry(Competitor competitor, int ranking)
   {
	   playerName.text = competitor.profile.name;
	   placing.text = ranking.ToString();
	   tries.text = competitor.tries.ToString();
	   colorArea.color = competitor.profile.color;

	   // Without a completed lap there is no best lap time, so a placeholder in the same time
	   // layout is shown.
	   if (competitor.lapCompleted)
	   {
		   bestTime.text = Converter.DoubleTimeToString(competitor.bestLap.time);
	   }
	   else
	   {
		   bestTime.text = "--:--,--";
	   }
   }
}
