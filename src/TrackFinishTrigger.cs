/*
 * Invokes reachedFinish each time an object tagged CarCollider enters; nothing suppresses repeated
 * reports.
 */
using UnityEngine;

public class TrackFinishTrigger : MonoBehaviour
{
    public static System.Action reachedFinish;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "CarCollider")
        {
            if (reachedFinish != null)
                reachedFinish();
        }
    }
}
