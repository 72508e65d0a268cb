/*
 * Each physics step, sends the car's speed as a share of maximumSpeed, clamped to 0–1, as music
 * volume; 25 of 50 gives 0.5.
 */
using UnityEngine;

public class CarDJ : MonoBehaviour
{
    public float maximumSpeed = 50;

    private Rigidbody carRigidbody;

    private void OnEnable()
    {
        carRigidbody = this.gameObject.GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        MusicPlayer.SetVolumeEvent?.Invoke(Mathf.Clamp01(carRigidbody.velocity.magnitude / maximumSpeed)); 
    }
}
