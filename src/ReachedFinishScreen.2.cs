using UnityEngine;
using UnityEngine.UI;

public class ReachedFinishScreen : UIScreen
{
   public Text messageHeading;
   public Text timeInfoText;
   public string afterInfoText = "";
   public string beforeInfoText = "Your time: ";

   /// <summary>
   /// The heading is used as given. The time gets beforeInfoText in front of it.
   /// </summary>
   public void SetTexts(string heading, double time)
   {
	   messageHeading.text = heading;
	   timeInfoText.text = beforeInfoText + Converter.DoubleTimeToString(time);
   }
}
