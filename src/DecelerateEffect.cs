/*
 * Slow-down pickup settings read by EffectTrigger: a top speed multiplier and seconds of effect.
 */
using UnityEngine;

public class DecelerateEffect : MonoBehaviour
{
    [Tooltip("The multiple of the deceleration of the maximum speed.")]
    public float deceleratedSpeed;

    [Tooltip("The duration of the deceleration.")]
    public float deceleratedTime;
}
