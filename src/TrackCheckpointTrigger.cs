/*
 * Implements a checkpoint that calls registerCheckpoint whenever it is enabled. When an object
 * tagged CarCollider enters, it reports spawnPos through reachedCheckpoint, but only once. The
 * reached flag blocks repeats until resetCheckpoints fires, SetUnchecked is called or the object
 * is re-enabled.
 */
using UnityEngine;

public class TrackCheckpointTrigger : MonoBehaviour
{
    public static System.Action registerCheckpoint;
    public static System.Action<Transform> reachedCheckpoint;
    public static System.Action resetCheckpoints;

    public Transform spawnPos;
    bool reached = false;
    void OnEnable()
    {
        reached = false;

        if(registerCheckpoint != null)
            registerCheckpoint();

        resetCheckpoints += OnResetCheckpoints;
    }
    private void OnDisable()
    {
        resetCheckpoints -= OnResetCheckpoints;
    }
    private void OnResetCheckpoints()
    {
        SetUnchecked();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "CarCollider" && !reached)
        {
            reached = true;
            if (reachedCheckpoint != null)
                reachedCheckpoint(spawnPos);
        }
    }
    public void SetUnchecked()
    {
        reached = false;
    }
}
