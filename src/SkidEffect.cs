/*
 * Skid pickup settings: absolute grip and steer values, seconds of effect and a one-off velocity
 * multiplier.
 */
using UnityEngine;

public class SkidEffect : MonoBehaviour
{
    public float instantaneousAcceleration;

    public float skidTime;

    public float newGrip;

    public float newSteer;
}
