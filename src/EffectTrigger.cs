/*
 * Applies pickup effects to the player's car when it enters a tagged trigger. OnTriggerEnter
 * chooses the effect by tag, reads its settings from the matching component, changes the car's
 * velocity or baseStats and deactivates the pickup. Stop, accelerate, decelerate and skid each set
 * a flag and a seconds count. FixedUpdate counts these down one accumulated second at a time and
 * restores the saved stats when they reach zero. player must be set before Start, which caches its
 * Rigidbody for the float forces.
 */
using UnityEngine;

public class EffectTrigger : MonoBehaviour
{
    public ArcadeCarController player;
    private float originalSpeed;
    private float originalReverse;
    private float originalCurve;
    private float originalGrip;
    private float originalSteer;
    /// <summary>
    /// Per-effect accumulators of elapsed time; each time one reaches 1 it resets and takes one
    /// second off its effect's count.
    /// </summary>
    private float floatingTimer = 0f;
    private float deceleratedTimer = 0f;
    private float acceleratedTimer = 0f;
    private float skidTimer = 0f;
    bool beStopped = false;
    float FloatingTime;
    float antiGravity;
    bool beAccelerated = false;
    float acceleratedTime;
    bool beDecelerated = false;
    float deceleratedTime;
    bool beRebound = false;
    bool beSkidded = false;
    float skidTime;
    Rigidbody rb;
    public GameObject wheelLeftBack, wheelLeftFront, wheelRightBack, wheelRightFront;
    // Start is called before the first frame update
    void Start()
    {
        rb = player.Rigidbody;
    }
    void FixedUpdate()
    {

        if (beStopped == true)
        {
            // Pushes up at all four wheels, so the net upward acceleration before gravity is four
            // times antiGravity: 20 with the StopEffect default of 5.
            rb.AddForceAtPosition(antiGravity * rb.mass * Vector3.up, wheelLeftBack.transform.position);
            rb.AddForceAtPosition(antiGravity * rb.mass * Vector3.up, wheelLeftFront.transform.position);
            rb.AddForceAtPosition(antiGravity * rb.mass * Vector3.up, wheelRightBack.transform.position);
            rb.AddForceAtPosition(antiGravity * rb.mass * Vector3.up, wheelRightFront.transform.position);
            // Each timed effect counts its own seconds, so effects active together keep their times.
            floatingTimer += Time.deltaTime;
            // Counts run down in whole steps and end at zero or below, so a duration of 2.5 lasts
            // three seconds: 2.5, 1.5, 0.5, then -0.5.
            if (floatingTimer >= 1f)
            {
                floatingTimer = 0;
                FloatingTime -= 1;
                if (FloatingTime <= 0)
                {
                    player.EnableDriving();
                    beStopped = false;
                }
            }
        }
        if (beDecelerated == true)
        {
            deceleratedTimer += Time.deltaTime;
            if (deceleratedTimer >= 1f)
            {
                deceleratedTimer = 0;
                deceleratedTime -= 1;
                if (deceleratedTime <= 0)
                {
                    // Restores the TopSpeed from before the first of the speed pickups.
                    player.baseStats.TopSpeed = originalSpeed;
                    beDecelerated = false;
                }
            }
        }
        if (beAccelerated == true)
        {
            acceleratedTimer += Time.deltaTime;
            if (acceleratedTimer >= 1f)
            {
                acceleratedTimer = 0;
                acceleratedTime -= 1;
                if (acceleratedTime <= 0)
                {
                    // Ending either speed effect restores originalSpeed, even while the other one
                    // is still running.
                    player.baseStats.TopSpeed = originalSpeed;
                    player.baseStats.AccelerationCurve = originalCurve;
                    beAccelerated = false;
                }
            }
        }
        if (beSkidded == true)
        {
            skidTimer += Time.deltaTime;
            if (skidTimer >= 1f)
            {
                skidTimer = 0;
                skidTime -= 1;
                if (skidTime <= 0)
                {
                    player.baseStats.Grip = originalGrip;
                    player.baseStats.Steer = originalSteer;
                    beSkidded = false;
                }
            }
        }

    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("StopEffect"))
        {
            beStopped = true;
            antiGravity = other.GetComponent<StopEffect>().antiGravity;
            FloatingTime = other.GetComponent<StopEffect>().FloatingTime;

            // Stopping zeroes the velocity at once; the float forces in FixedUpdate then lift the
            // car.
            player.Rigidbody.velocity = new Vector3(0, 0, 0);
            // Deactivating the pickup keeps it from firing again while it is hidden.
            other.gameObject.SetActive(false);
        }
        else if (other.gameObject.CompareTag("AccelerateEffect"))
        {
            // Speed and curve are saved only when no effect has changed them yet, so they come
            // back as they were before the first.
            if (!beAccelerated)
                originalCurve = player.baseStats.AccelerationCurve;
            if (!beAccelerated && !beDecelerated)
                originalSpeed = player.baseStats.TopSpeed;
            beAccelerated = true;
            acceleratedTime = other.GetComponent<AccelerateEffect>().acceleratedTime;
            // The multiplier applies to the saved speed, not the current one, so repeated pickups
            // do not compound: with 20 and 1.5, both the first and the second pickup give 30. The
            // duration is replaced, not added.
            player.baseStats.TopSpeed = originalSpeed * other.GetComponent<AccelerateEffect>().acceleratedSpeed;
            player.baseStats.AccelerationCurve = other.GetComponent<AccelerateEffect>().newCurve;
            other.gameObject.SetActive(false);
        }
        else if (other.gameObject.CompareTag("RocketEffect"))
        {
            // A rocket scales the current velocity once and starts no timer.
            player.Rigidbody.velocity = player.Rigidbody.velocity * other.GetComponent<RocketEffect>().instantaneousAcceleration;
            other.gameObject.SetActive(false);
        }
        else if (other.gameObject.CompareTag("DecelerateEffect"))
        {
            if (!beAccelerated && !beDecelerated)
                originalSpeed = player.baseStats.TopSpeed;
            beDecelerated = true;
            deceleratedTime = other.GetComponent<DecelerateEffect>().deceleratedTime;
            // With a saved speed of 20 and a multiplier of 0.5, TopSpeed becomes 10; a later
            // speed-up sets its own multiple of 20, replacing this value.
            player.baseStats.TopSpeed = originalSpeed * other.GetComponent<DecelerateEffect>().deceleratedSpeed;
            other.gameObject.SetActive(false);
        }
        else if (other.gameObject.CompareTag("ReboundEffect"))
        {
            // Reverses direction and keeps the same speed.
            player.Rigidbody.velocity = -player.Rigidbody.velocity;
            beRebound = true;
            other.gameObject.SetActive(false);
        }
        else if (other.gameObject.CompareTag("SkidEffect"))
        {
            // A skid taken during another keeps the grip and steer from before the first.
            if (!beSkidded)
            {
                originalGrip = player.baseStats.Grip;
                originalSteer = player.baseStats.Steer;
            }
            beSkidded = true;
            skidTime = other.GetComponent<SkidEffect>().skidTime;
            // Grip and steer are set to absolute values, not multiples, while velocity is scaled
            // once.
            player.baseStats.Grip = other.GetComponent<SkidEffect>().newGrip;
            player.baseStats.Steer = other.GetComponent<SkidEffect>().newSteer;
            player.Rigidbody.velocity = player.Rigidbody.velocity * other.GetComponent<SkidEffect>().instantaneousAcceleration;
            other.gameObject.SetActive(false);
        }
    }
}
