/*
 * Shows the name of the player who is placing on the placement screen.
 */
using TMPro;
using UnityEngine;

public partial class ObstraclePlacementScreen : UIScreen
{
    public TextMeshProUGUI placePlayerText;

    public void SetPlayer(string playerName)
    {
        placePlayerText.text = playerName;
    }
}
