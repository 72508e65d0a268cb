/*
 * Forwards each trigger entry first to the static ChunkCollision listeners and then to this
 * instance's ChunkCollisionSingle, passing its own GameObject and the entering collider.
 */
using UnityEngine;

public class ChunkCollisionDetector : MonoBehaviour
{
    public static System.Action<GameObject, Collider> ChunkCollision;
    public System.Action<GameObject, Collider> ChunkCollisionSingle;
    void OnTriggerEnter(Collider other)
    {
        if(ChunkCollision != null)
            ChunkCollision(this.gameObject, other);
        if (ChunkCollisionSingle != null)
            ChunkCollisionSingle(this.gameObject, other);
    }
}
