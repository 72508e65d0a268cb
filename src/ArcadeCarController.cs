using System;
using UnityEngine;

/// <summary>
/// Drives the car from the Drive controls once driving is enabled, while it stands on something solid;
/// in the air it keeps its velocity. The stats are read every physics step, so pickups that change
/// them take effect at once.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class ArcadeCarController : MonoBehaviour
{
    [Serializable]
    public struct Stats
    {
        [Tooltip("Top speed in units per second.")]
        public float TopSpeed;

        [Tooltip("The share of the top speed gained per second while accelerating.")]
        public float AccelerationCurve;

        [Tooltip("How much of the sideways velocity is removed each step: 1 holds the car to its heading.")]
        public float Grip;

        [Tooltip("Degrees turned per second at full steer.")]
        public float Steer;
    }

    public Stats baseStats = new Stats { TopSpeed = 20f, AccelerationCurve = 0.5f, Grip = 1f, Steer = 90f };

    public Rigidbody Rigidbody { get; private set; }

    private Collider carCollider;
    private ControlBindings controls;
    private bool canDrive;

    private void Awake()
    {
        Rigidbody = GetComponent<Rigidbody>();
        carCollider = GetComponent<Collider>();
        controls = new ControlBindings();
    }

    private void OnEnable()
    {
        controls.Drive.Enable();
    }

    private void OnDisable()
    {
        controls.Drive.Disable();
    }

    /// <summary>
    /// A new car stands still until this is called.
    /// </summary>
    public void EnableDriving()
    {
        canDrive = true;
    }

    /// <summary>
    /// A thin box at the bottom of the car finds the solid colliders it stands on.
    /// </summary>
    private bool OnGround()
    {
        Bounds bounds = carCollider.bounds;
        // The own collider is off during the box query so the car does not find itself.
        carCollider.enabled = false;
        bool grounded = Physics.CheckBox(new Vector3(bounds.center.x, bounds.min.y, bounds.center.z),
            new Vector3(bounds.extents.x, 0.01f, bounds.extents.z), Quaternion.identity, LayerMask.GetMask("Default"), QueryTriggerInteraction.Ignore);
        carCollider.enabled = true;
        return grounded;
    }

    private void FixedUpdate()
    {
        if (!canDrive || !OnGround())
        {
            return;
        }

        float accelerate = controls.Drive.Accelerate.ReadValue<float>();
        float brake = controls.Drive.Brake.ReadValue<float>();
        float steer = controls.Drive.Steer.ReadValue<float>();

        Vector3 velocity = Rigidbody.velocity;
        Vector3 vertical = Vector3.up * velocity.y;
        float speed = Vector3.Dot(velocity, transform.forward);
        Vector3 sideways = velocity - vertical - transform.forward * speed;

        // Braking past a standstill reverses at half the top speed; with no input the car rolls out.
        float targetSpeed = 0f;
        float change = baseStats.TopSpeed * 0.25f;
        if (accelerate > 0)
        {
            targetSpeed = baseStats.TopSpeed;
            change = baseStats.TopSpeed * baseStats.AccelerationCurve;
        }
        else if (brake > 0)
        {
            targetSpeed = -baseStats.TopSpeed * 0.5f;
            change = baseStats.TopSpeed;
        }
        speed = Mathf.MoveTowards(speed, targetSpeed, change * Time.deltaTime);

        // Steering turns fully from 1 unit per second up and is mirrored when reversing.
        transform.Rotate(new Vector3(0f, steer * baseStats.Steer * Time.deltaTime * Mathf.Clamp(speed, -1f, 1f), 0f));

        Rigidbody.velocity = transform.forward * speed + sideways * (1f - Mathf.Clamp01(baseStats.Grip)) + vertical;
    }
}
