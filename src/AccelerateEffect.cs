/*
 * Speed-up pickup settings read by EffectTrigger: a top speed multiplier, seconds of effect and a
 * replacement acceleration curve.
 */
using UnityEngine;

public class AccelerateEffect : MonoBehaviour
{
    [Tooltip("The multiplier of the maximum speed increase.")]
    public float acceleratedSpeed;

    [Tooltip("The duration of the speed increase.")]
    public float acceleratedTime;

    public float newCurve;
}
