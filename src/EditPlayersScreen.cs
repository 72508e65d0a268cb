/*
 * Rebuilds the player entry widgets from a list of profiles, laid out in columns of four, and
 * widens the background to fit the number of columns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditPlayersScreen : UIScreen
{
   public PlayerEntry playerEntryPrefab;
   public Image		  background;
   private List<PlayerEntry> playerEntries;

   public void SetPlayerEntries(List<PlayerProfile> profiles)
   {
	   if (playerEntries == null)
	   {
		   playerEntries = new List<PlayerEntry>();
	   }

	   // Old widgets are destroyed first, so repeated calls replace the entries instead of adding
	   // more.
	   while(playerEntries.Count > 0)
	   {
		   Destroy(playerEntries[0].gameObject);
		   playerEntries.RemoveAt(0);
	   }

	   int count = 0;
	   foreach(PlayerProfile profile in profiles)
	   {
		   GameObject newEntry = Instantiate(playerEntryPrefab.gameObject);
		   newEntry.transform.SetParent(this.transform);

		   RectTransform transform 	 = newEntry.GetComponent<RectTransform>();
		   transform.localScale      = Vector3.one;
		   transform.localRotation   = Quaternion.identity;
		   // Column is count/4 and row is count%4; for count 5 this gives x = 40 + 400*1 = 440 and
		   // y = -20 - 100*1 = -120.
		   transform.localPosition   = new Vector3(40 + 400 * ((count-count%4)/4), -20 - 100* (count%4), 0);

		   PlayerEntry playerEntry   = newEntry.GetComponent<PlayerEntry>();
		   playerEntry.UpdateEntry(profile);
		   playerEntries.Add(playerEntry);
		   count++;
	   }

	   // The division is integer before Floor; 5 profiles give 400 + 400*1 = 800, and 1 to 4
	   // profiles give 400.
	   background.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(400 + 400 * Mathf.Floor((profiles.Count-1)/4),420);
   }
}
