/*
 * Base for menu screens: shows or hides its GameObject and moves the event system's selection to
 * firstActive when shown.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIScreen : MonoBehaviour
{
   public Selectable firstActive;

	void OnEnable()
	{
		if(firstActive != null)
		{
			UIScreen.SetSelectedUIItem(firstActive.gameObject);
		}
	}

	public virtual void Enable()
	{
		this.gameObject.SetActive(true);
		if(firstActive != null)
		{
			UIScreen.SetSelectedUIItem(firstActive.gameObject);
		}
	}

	public void Disable()
	{
		this.gameObject.SetActive(false);
	}

	public static void SetSelectedUIItem(GameObject uiItem)
   {
		   SoundPlayerCreator.uiLayerEnabled = false;
			// Clearing the selection first ensures the next call counts as a real change even if
			// uiItem was already selected.
			EventSystem.current.SetSelectedGameObject(null);
			EventSystem.current.SetSelectedGameObject(uiItem);
			SoundPlayerCreator.uiLayerEnabled = true;
	}
}
