/*
 * Fills the ready screen with the competitor's name and how many tries they still have.
 */
using TMPro;
using UnityEngine;

public class ConfirmReadyScreen : UIScreen
{
    public TextMeshProUGUI readyText;
    public TextMeshProUGUI triesLeftText;

    
    public void SetReadyText(Competitor competitor)
    {
        this.readyText.text = competitor.profile.name;
        this.triesLeftText.text = "You have " + competitor.tries + " tries left.";

    }
}
