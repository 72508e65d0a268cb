/*
 * Each frame, checks whether this object's mesh collider bounds overlap anything on the
 * ChunkSizeCollision layer, including triggers, and logs a hit.
 */
using UnityEngine;

public class collisionTestScript : MonoBehaviour
{
	private MeshCollider meshCollider;
	void Start()
	{
		meshCollider = GetComponent<MeshCollider>();       
	}

	void Update()
	{
		LayerMask dectectorMask = LayerMask.GetMask("ChunkSizeCollision");
		Bounds bounds = meshCollider.bounds;
		// The collider is turned off during the box query so that it cannot report itself, then
		// turned back on.
		meshCollider.enabled = false;

		if (Physics.CheckBox(bounds.center, bounds.extents, Quaternion.identity, dectectorMask, QueryTriggerInteraction.Collide))
		{
			Debug.Log("collision");
		}
		meshCollider.enabled = true;
	}
}
