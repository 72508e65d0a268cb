/*
 * Replays a recorded lap as a see-through ghost car. On enable it gives every mesh in its
 * hierarchy translucent copies of ghostMaterial, hides its children and subscribes to two static
 * actions. Invoking startGhosts shows the children and starts playback, and invoking removeGhosts
 * destroys the ghost. FixedUpdate applies one recorded frame per physics step, and Update blends
 * between the last and next frame so motion stays smooth at render rate. The ghost destroys itself
 * when the frames run out or when no lap is set.
 */
using UnityEngine;
using System;
using System.Linq;
using PathCreation;

public class CarGhost : MonoBehaviour
{
    /// <summary>
    /// Shared by every ghost, so one invoke reaches all enabled ghosts at once; OnDisable
    /// unsubscribes so destroyed ghosts are not called.
    /// </summary>
    public static Action startGhosts;
    public static Action removeGhosts;
    public Material ghostMaterial;
    public Lap lap; 
    /// <summary>
    /// Index of the next recorded frame to apply; lastFrame and nextFrame hold the pair that Update
    /// interpolates between.
    /// </summary>
    private int frame = 0;
    private bool started = false;
    private int lastFrame;
    private int nextFrame;
    void OnEnable()
    {
        // ghostMaterial must be assigned before the ghost is enabled, because every new material
        // is built from it here.
        SetAllChildrenTransparent(this.transform);

        foreach (Transform child in this.transform)
        {
            child.gameObject.SetActive(false);
        }
        startGhosts += OnStartGhosts;
        removeGhosts += OnRemoveGhosts;
    }
    private void OnDisable()
    {
        startGhosts -= OnStartGhosts;
        removeGhosts -= OnRemoveGhosts;
    }
    private void OnStartGhosts()
    {
        started = true;
        foreach (Transform child in this.transform)
        {
            child.gameObject.SetActive(true);
        }
    }
    private void OnRemoveGhosts()
    {
        Destroy(gameObject);
    }
    void FixedUpdate()
    {
        if (started)
        {
            if (lap == null)
            {
                Debug.Log("No lap defined in ghost");
                Destroy(gameObject);
                return;
            }
            if (frame < lap.recordingFrames.Count)
            {
                transform.position = lap.recordingFrames[frame].position;
                transform.rotation = lap.recordingFrames[frame].rotation;
                lastFrame = frame;
                frame++;
                // On the final frame nextFrame equals lastFrame, so Update holds the car still:
                // with 3 frames, playing index 2 makes frame 3 and sets nextFrame to 2.
                if (frame < lap.recordingFrames.Count)
                {
                    nextFrame = frame;
                }
                else
                {
                    nextFrame = frame - 1;
                }
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
    private void Update()
    {
        // Only once a recorded frame has been played, so a ghost without one reads no frames.
        if (started && frame > 0)
        {
            // Fraction of the fixed step elapsed since the last physics tick: with fixedDeltaTime
            // 0.02 and 0.01 s elapsed, f is 0.5, halfway between the two frames.
            float f = (Time.time - Time.fixedTime) / Time.fixedDeltaTime;
            transform.position = Vector3.Lerp(lap.recordingFrames[lastFrame].position, lap.recordingFrames[nextFrame].position, f);
            transform.rotation = Quaternion.Lerp(lap.recordingFrames[lastFrame].rotation, lap.recordingFrames[nextFrame].rotation, f);
        }
    }
    // Recursive program for
    // traversing n-ary tree 
    void SetAllChildrenTransparent(Transform transform)
    {
        foreach (Transform child in transform)
        {
            MeshRenderer meshRenderer = child.gameObject.GetComponent<MeshRenderer>();
            if (meshRenderer != null)
            {
                // Builds one new material per slot, copying the source's workflow, metallic,
                // smoothness, specular and emission values and its color with alpha set to 0.2.
                Material[] sharedMaterials = new Material[meshRenderer.materials.Length];

                for (int i = 0; i < meshRenderer.materials.Length; i++)
                {
                    Material instanceMat = new Material(ghostMaterial);

                    Color c = meshRenderer.materials[i].color;
                    c.a = 0.2f;

                    instanceMat.SetFloat("_WorkflowMode",meshRenderer.materials[i].GetFloat("_WorkflowMode"));
                    instanceMat.SetFloat("_Metallic",meshRenderer.materials[i].GetFloat("_Metallic"));
                    instanceMat.SetFloat("_Smoothness",meshRenderer.materials[i].GetFloat("_Smoothness"));
                    instanceMat.SetColor("_SpecColor",meshRenderer.materials[i].GetColor("_SpecColor"));
                    instanceMat.SetColor("_EmissionColor",meshRenderer.materials[i].GetColor("_EmissionColor"));
                    instanceMat.color = c;
                    sharedMaterials[i] = instanceMat;

                }

                // Assigns the array of materials to the MeshRenderer object
                meshRenderer.materials = sharedMaterials;
            }

            // Recurses so that children nested at any depth are also made translucent.
            SetAllChildrenTransparent(child);
        }
    }

}
