/*
 * Part of the obstacle placement screen that shows the selected effect module's name and forwards
 * next and previous requests through the static delegates on PlaceOnTrackPathGizmo.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class ObstraclePlacementScreen : UIScreen
{
   public Text currentEffectText;

   /// <summary>
   /// Listens for effect selection only while the screen is active, and moves UI focus to its first
   /// control.
   /// </summary>
   void OnEnable()
   {
	   if(firstActive != null)
		{
			UIScreen.SetSelectedUIItem(firstActive.gameObject);
		}
	   PlaceOnTrackPathGizmo.EffectModuleSelected += OnEffectModuleSelected;
   }
   void OnDisable()
   {
	   PlaceOnTrackPathGizmo.EffectModuleSelected -= OnEffectModuleSelected;
   }
   
   void OnEffectModuleSelected(EffectModule effectModule)
   {
	   SetEffectName(effectModule.displayName);
   }

   public void SetEffectName(string name)
   {
	   currentEffectText.text = name;
   }

	public void NextObstracle()
	{
		// The null-conditional call does nothing when no handler is subscribed.
		PlaceOnTrackPathGizmo.NextObstracle?.Invoke();
	}

	public void PreviousObstracle()
	{
		PlaceOnTrackPathGizmo.PreviousObstracle?.Invoke();
	}

}
