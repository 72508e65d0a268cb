/*
 * Spawns a SoundPlayer prefab that survives scene loads and plays audioClip at the set volume, and
 * the prefab removes itself when done. Sounds marked uiLayer are skipped while the static
 * uiLayerEnabled is false.
 */
using UnityEngine;

  
public class SoundPlayerCreator : MonoBehaviour
{
    public static bool uiLayerEnabled = true;

    public SoundPlayer soundPlayerPrefab;

    [Range(0, 1)]
    public float volume = 1f;
    public AudioClip audioClip;

    public bool uiLayer;

    public void Play()
    {
        if (!uiLayer || (uiLayer && uiLayerEnabled))
        {
            GameObject sound = Instantiate(soundPlayerPrefab.gameObject, Vector3.zero, Quaternion.identity);
            DontDestroyOnLoad(sound);
            AudioSource source = sound.GetComponent<AudioSource>();
            source.clip = audioClip;
            source.volume = volume;
            source.Play();
        }
    }
}
