/*
 * Stop pickup settings: the seconds the car floats and the upward force per unit mass applied at
 * each wheel.
 */
using UnityEngine;

public class StopEffect : MonoBehaviour
{
    public float FloatingTime = 4;

    public float antiGravity = 5;
}
