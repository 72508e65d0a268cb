using UnityEngine;
using UnityEngine.EventSystems;

public class SetSelectedUIItem
{
    /// <summary>
    /// To be used on a button on an Index page. Selects the given UI item without playing UI-layer sounds.
    /// </summary>
    public static void Set(GameObject uiItem)
    {
        // UI sounds are muted only for this call so the selection change plays no sound.
        SoundPlayerCreator.uiLayerEnabled = false;
        // Clearing the selection first makes selecting the same item again still raise a select
        // event.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(uiItem);
        SoundPlayerCreator.uiLayerEnabled = true;
    }
}
