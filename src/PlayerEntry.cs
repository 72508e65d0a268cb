/*
 * Widget in the player editing list that shows one profile's name and colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerEntry : MonoBehaviour
{
   public Text playerNameText;
   public Image playerColorImage;

   public void UpdateEntry(PlayerProfile profile)
   {
	   playerNameText.text = profile.name;
	   playerColorImage.color = profile.color;
   }
}
