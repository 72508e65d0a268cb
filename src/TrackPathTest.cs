/*
 * While enabled, copies each path broadcast by OnMapGeneratedWithPath into this object's
 * PathCreator.
 */
using UnityEngine;
using PathCreation;
public class TrackPathTest : MonoBehaviour
{    
    void OnEnable()
    {
        TrackGenerator.OnMapGeneratedWithPath += generatePath;
    }

    void OnDisable()
    {
        TrackGenerator.OnMapGeneratedWithPath -= generatePath;
    }

    void generatePath(BezierPath path)
    {
        GetComponent<PathCreator>().bezierPath = path;
    }
}
