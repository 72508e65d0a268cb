/*
 * Drives the car through real key presses and checks its speed, its steering and what each pickup
 * does to it. Each test starts a two-player match on seed 59 and reaches a running lap, optionally
 * placing modules on the way. Then it advances the engine with Commands or Play.Drive and reads
 * the car's rigidbody, transform and baseStats. The timed-effect tests compare baseStats with a
 * copy taken before any pickup, so they check that stats return to that copy rather than to some
 * mid-effect value.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CarTests
{
    /// <summary>
    /// Looked up again on each call instead of being cached, so it reads whichever live
    /// ArcadeCarController Play.Find returns first.
    /// </summary>
    static ArcadeCarController Car() => Play.Find<ArcadeCarController>();

    /// <summary>
    /// Signed speed along the car's facing: positive when driving forward, negative when reversing,
    /// so reversing at 10 reads -10.
    /// </summary>
    static float Speed() => Vector3.Dot(Car().Rigidbody.velocity, Car().transform.forward);

    /// <summary>A straight track; the modules are placed the given frames apart along it, each
    /// that many presses of E after the one before, and the lap is started.</summary>
    static GameObject[] PlaceAndStartLap(params (int frames, int nexts)[] modules)
    {
        // The fixed seed makes the generated track, and so where the frame counts put each module,
        // the same on every run.
        Play.StartMatch(2, seed: 59);
        Play.ToLap(() =>
        {
            // E presses add up across modules, and each cursor move starts from where the last one
            // ended: (30, 2), (30, 2), (30, 3) picks the modules 2, 4 and 7 presses past the first
            // shown.
            foreach (var (frames, nexts) in modules) Play.Place(frames, nexts);
        });
        // Only parentless EffectModules are placed ones. The first child of each is the pickup
        // whose tag and activeSelf the tests read, taken in Engine.LiveObjects order.
        return Play.FindAll<EffectModule>().Where(m => m.transform.parent == null)
            .Select(m => m.transform.GetChild(0).gameObject).ToArray();
    }

    [Fact]
    public void KeysDriveTheCarUpToItsTopSpeedAndTheMusicFollows()
    {
        Play.StartMatch(2, seed: 59);
        Play.ToLap();
        AudioSource music = Play.Find<MusicPlayer>().GetComponent<AudioSource>();
        // Press without Release keeps W down until the Release a few steps below, so steering
        // happens at speed.
        Commands.Press("W");
        Engine.Run(3);
        // After three seconds the car has levelled off at its top speed of 20, and the music
        // volume reads 0.5.
        Assert.Equal(20f, Speed(), 2);
        Assert.Equal(0.5f, music.volume, 2);

        Commands.Hold("D", 0.3f);
        Commands.Release("W");
        Assert.True(Car().transform.forward.x < -0.3f);
        // The velocity direction matches the facing to three decimals, so the turn has not left
        // the car sliding sideways.
        Assert.Equal(0f, Vector3.Distance(Car().transform.forward, Car().Rigidbody.velocity.normalized), 3);

        // With W released, holding Space for three seconds settles at -10, the reverse limit.
        Commands.Hold("Space", 3);
        Assert.Equal(-10f, Speed(), 2);
    }

    [Fact]
    public void PickupsTakeEffectHideAndReturnAtTheNextTry()
    {
        GameObject[] pickups = PlaceAndStartLap((30, 2), (30, 2), (30, 3));
        GameObject rocket = pickups[0], rebound = pickups[1], stop = pickups[2];
        Assert.Equal("RocketEffect", rocket.tag);
        float angle = rocket.transform.localRotation.eulerAngles.z;
        Engine.Run(1);
        // The pickup turns 45 degrees in one second; the modulo handles wrap-around, e.g. 330
        // becomes 15.
        Assert.Equal((angle + 45) % 360, rocket.transform.localRotation.eulerAngles.z, 0);

        // Drive steers along the road until the pickup hides on being taken, failing after 10
        // seconds.
        Play.Drive(() => !rocket.activeSelf, 10);
        Assert.True(Speed() > 30);
        Play.Drive(() => !rebound.activeSelf, 10);
        Assert.True(Speed() < -30);

        Play.Drive(() => !stop.activeSelf, 20);
        Vector3 velocity = Car().Rigidbody.velocity;
        Assert.True(new Vector3(velocity.x, 0, velocity.z).magnitude < 0.5f);
        Vector3 stopped = Car().transform.position;
        // Off the ground the keys do nothing: the car floats where it stopped.
        Commands.Hold("W", 1);
        // The stop pickup lifts the car more than one unit while holding W moves it less than one
        // unit sideways.
        Assert.True(Car().transform.position.y > stopped.y + 1);
        Assert.True(Vector3.Distance(new Vector3(stopped.x, 0, stopped.z), new Vector3(Car().transform.position.x, 0, Car().transform.position.z)) < 1);
        // Once the lift ends it comes down onto the road and finishes the lap.
        Play.Drive(() => Play.Screen().Contains("Nice!"), 30);
        Assert.Equal(stopped.y, Car().transform.position.y, 3);

        Play.Click("Next");
        Engine.Run(0.2f);
        // Pressing Next after the lap brings every taken pickup back within 0.2 seconds.
        Assert.True(rocket.activeSelf && rebound.activeSelf && stop.activeSelf);
        Play.Tap("Escape");
        Play.Click("New track");
        // A new track removes every EffectModule, placed or not.
        Assert.Empty(Play.FindAll<EffectModule>());
    }

    [Fact]
    public void TimedEffectsPutTheCarsStatsBack()
    {
        (int module, Func<ArcadeCarController.Stats, bool> changed, float seconds)[] effects =
        {
            (1, s => s.TopSpeed == 30 && s.AccelerationCurve == 1, 3),
            (3, s => s.TopSpeed == 10, 3),
            (5, s => s.Grip == 0.1f && s.Steer == 30, 2),
        };
        // Each entry pairs a module index (E presses) with the stats it should set and how long
        // they last; each iteration starts a fresh match.
        foreach (var (module, changed, seconds) in effects)
        {
            GameObject pickup = PlaceAndStartLap((30, module))[0];
            ArcadeCarController.Stats original = Car().baseStats;
            Play.Drive(() => !pickup.activeSelf, 10);
            // The pickup's tag is the failure message, naming which effect broke.
            Assert.True(changed(Car().baseStats), pickup.tag);
            Engine.Run(seconds - 0.1f);
            Assert.True(changed(Car().baseStats), pickup.tag);
            // A check 0.1 s before and 0.1 s after the duration brackets when the stats return.
            Engine.Run(0.2f);
            Assert.Equal(original, Car().baseStats);
        }
    }

    [Fact]
    public void EffectsTakenTogetherPutTheStatsFromBeforeTheFirstBack()
    {
        // A boost then a slowdown, and two skids.
        foreach (var (first, second) in new[] { (1, 2), (5, 0) })
        {
            // (1, 2) picks modules 1 and 3, a boost then a slowdown; (5, 0) picks module 5 twice,
            // as zero presses keep the last choice.
            GameObject[] pickups = PlaceAndStartLap((30, first), (30, second));
            ArcadeCarController.Stats original = Car().baseStats;
            Play.Drive(() => !pickups[0].activeSelf, 10);
            Play.Drive(() => !pickups[1].activeSelf, 10);
            Assert.NotEqual(original, Car().baseStats);
            Engine.Run(3.2f);
            // 3.2 seconds covers both effects. The stats must equal those from before the first
            // pickup, not those in force when the second was taken.
            Assert.Equal(original, Car().baseStats);
        }
    }
}
