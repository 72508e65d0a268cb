/*
 * Destroys its own object once its AudioSource has been seen playing and has then stopped, so a
 * source that never starts playing is never removed.
 */
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
    private AudioSource source;

    private bool startedPlaying = false;


    void OnEnable()
    {
        source = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (source.isPlaying)
        {
            startedPlaying = true;
        }
        if (!source.isPlaying && startedPlaying)
        {
            Destroy(this.gameObject);
        }
    }
}
