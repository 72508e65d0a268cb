/*
 * Rocket pickup setting: EffectTrigger multiplies the car's current velocity by this once.
 */
using UnityEngine;

public class RocketEffect : MonoBehaviour
{
    public float instantaneousAcceleration;
}
