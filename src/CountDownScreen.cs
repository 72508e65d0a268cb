/*
 * Screen that shows a countdown string in its single text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountDownScreen : UIScreen
{
   public Text countDownText;
   public void SetCountDownText(string text)
   {
	   countDownText.text = text;
   }
}
