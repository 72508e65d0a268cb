using System;
using UnityEngine;

/// <summary>
/// Replays a recorded lap by stepping one frame per FixedUpdate.
/// </summary>
public class CarGhost : MonoBehaviour
{
    public Lap lap;

    public static Action removeGhosts;
    public static Action startGhosts;
    private int currentFrame;
    private int totalFrames;
    private bool active;
    
    private void OnEnable()
    {
        removeGhosts += OnRemoveGhosts;
        startGhosts += OnStartGhosts;
    }

    private void OnDisable()
    {
        removeGhosts -= OnRemoveGhosts;
        startGhosts -= OnStartGhosts;
    }

    private void OnRemoveGhosts()
    {
        Destroy(this.gameObject);
    }

    private void OnStartGhosts()
    {
        totalFrames = lap.recordingFrames.Count - 1;
        // A lap with fewer than two frames cannot be interpolated, so its ghost stays still.
        active = totalFrames > 0;
    }

    private void FixedUpdate()
    {
        if (active)
        { 
            this.transform.position = Vector3.Lerp(lap.recordingFrames[currentFrame].position, lap.recordingFrames[currentFrame + 1].position, totalFrames * Time.fixedDeltaTime);
            this.transform.rotation = Quaternion.Lerp(lap.recordingFrames[currentFrame].rotation, lap.recordingFrames[currentFrame + 1].rotation, totalFrames * Time.fixedDeltaTime);
            currentFrame++;
            // Stops at the last frame pair, so the ghost holds its final recorded pose.
            if (currentFrame == totalFrames)
            {
                active = false;
            }
        }
    }
}
