/*
 * Manages a decorative side chunk whose handlers are attached to static actions while it is
 * enabled, so a single invocation of EnableCollisionChecks, DisableCollisionChecks or RemoveAll
 * reaches every enabled instance at once. Enabling checks turns the child named "Collider" into a
 * trigger with a ChunkCollisionDetector. The first time only, it also runs a box overlap test
 * against the two chunk-collision layers and destroys the chunk if anything is there. Disabling
 * checks deactivates that collider again.
 */
using UnityEngine;

public class AmbientChunk : MonoBehaviour
{
    public enum SideType
    {
        RaceFlat
    }

    public static System.Action EnableCollisionChecks;
    public static System.Action DisableCollisionChecks;

    public static System.Action RemoveAll;

    private MeshCollider chunkCollider;
    private ChunkCollisionDetector chunkCollisionDetector;

    public SideType type;

    /// <summary>
    /// Limits the overlap test to one run per instance; later EnableCollisionChecks calls only
    /// re-enable the trigger.
    /// </summary>
    private bool colChecked = false;
    private void OnEnable()
    {
        chunkCollider = gameObject.transform.Find("Collider").GetComponent<MeshCollider>();
        ChunkCollisionDetector.ChunkCollision += OnChunkCollsion;
        EnableCollisionChecks += OnEnableCollisionChecks;
        DisableCollisionChecks += OnDisableCollisionChecks;
        RemoveAll += OnRemoveAll;
    }
    private void OnDisable()
    {
        EnableCollisionChecks -= OnEnableCollisionChecks;
        DisableCollisionChecks -= OnDisableCollisionChecks;
        ChunkCollisionDetector.ChunkCollision -= OnChunkCollsion;
        RemoveAll -= OnRemoveAll;
    }
    void OnRemoveAll()
    {
        Destroy(gameObject);
    }
    void OnChunkCollsion(GameObject trigger, Collider collider) { 
    }
    void OnEnableCollisionChecks()
    {
        Destroy(chunkCollider.GetComponent<Rigidbody>());
        chunkCollider.enabled = true;
        chunkCollider.gameObject.SetActive(true);
        chunkCollider.isTrigger = true;
        
        if (!chunkCollider.GetComponent<ChunkCollisionDetector>())
        {
            chunkCollisionDetector = chunkCollider.gameObject.AddComponent<ChunkCollisionDetector>();
        }
        if (!colChecked)
        {
            var checkLayer = LayerMask.GetMask("ChunkSizeCollision", "AmbientChunkCollision");
            var checkBounds = chunkCollider.bounds;
            // The chunk's own collider is switched off during the query so it cannot count as a
            // hit against itself. The query uses its axis-aligned world bounds. Destroy is
            // deferred, so the following lines still run on a doomed chunk.
            chunkCollider.enabled = false;
            if (Physics.CheckBox(checkBounds.center, checkBounds.extents, Quaternion.identity, checkLayer, QueryTriggerInteraction.Collide))
            {
                Destroy(gameObject);
            }
            chunkCollider.enabled = true;
            colChecked = true;
        }
    }
    /// <summary>
    /// Keeps the detector reference only when this instance added it; if the child already had one,
    /// the field stays unset.
    /// </summary>
    void OnDisableCollisionChecks()
    {
        chunkCollider.gameObject.SetActive(false);
        chunkCollider.isTrigger = false;
        Destroy(chunkCollisionDetector);
    }
}
