/*
 * Screen for choosing how many players take part. Increase and decrease keep the count between 2
 * and 8, and the label shows it as "N Players".
 */
using UnityEngine;
using UnityEngine.UI;

public class SetPlayerCountScreen : UIScreen
{
   public Text playerCountText;

   int playerCount = 2;

   /// <summary>
   /// The count may have changed while the screen was hidden, so the label is refreshed whenever it
   /// is shown.
   /// </summary>
   public override void Enable()
   {
	   base.Enable();
	   SetPlayerCountText();
   }

   /// <summary>
   /// Unlike the increase and decrease buttons, this setter does not clamp the value to 2 to 8.
   /// </summary>
   public void SetPlayerCount(int count)
   {
	   playerCount = count;
	   SetPlayerCountText();
   }

	public int GetPlayerCount()
	{
		return playerCount;
	}

	void SetPlayerCountText()
	{
		playerCountText.text = playerCount.ToString() + " Players";
	}

	public void increasePlayerCount()
	{
		playerCount++;
		if (playerCount > 8)
		{
			playerCount = 8;
		}
		SetPlayerCountText();
	}

	public void decreasePlayerCount()
	{
		playerCount--;
		if (playerCount < 2)
		{
			playerCount = 2;
		}
		SetPlayerCountText();
	}
}
