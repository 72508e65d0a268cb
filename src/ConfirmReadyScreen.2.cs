using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Prompt text is textBefore + competitor name + textAfter.
/// </summary>
public class ConfirmReadyScreen : UIScreen
{
    public Text readyText;
    public string textBefore = "";
    public string textAfter = " are you ready?";

    public void SetReadyText(Competitor competitor)
    {
        readyText.text = textBefore + competitor.profile.name + textAfter;
    }
}
