/*
 * Tests three camera-shake triggers by tracking how far the camera strays from its rest position,
 * one frame at a time. The constructor puts a CameraShaker at rest. Each test then adds one
 * trigger, runs frames through Stray, and expects either no stray at all or a stray between a
 * small floor and Bound(2).
 */
using EZCameraShake;
using UnityEngine;
using Xunit;

public class ShakeTests : World
{
    readonly Transform camera;
    readonly Vector3 rest = new Vector3(0, 10, -20);

    public ShakeTests()
    {
        camera = Make<CameraShaker>().transform;
        camera.position = rest;
    }

    /// <summary>
    /// How far the camera strays from its rest position over the given time.
    /// </summary>
    float Stray(float seconds)
    {
        float most = 0;
        // The loop runs seconds × 60 frames, so 0.5 seconds gives 30 steps, and it keeps the
        // largest distance seen.
        for (int frame = 0; frame < seconds * 60; frame++)
        {
            Engine.Step(1 / 60f);
            most = Mathf.Max(most, Vector3.Distance(rest, camera.localPosition));
        }
        return most;
    }

    /// <summary>
    /// An offset is at most the magnitude on each axis.
    /// </summary>
    static float Bound(float magnitude) => magnitude * 1.7321f;

    [Fact]
    public void ShakeByDistanceShakesFullyNearThePlayerAndNotBeyondDistance()
    {
        var player = new GameObject("Player");
        player.transform.position = new Vector3(0, 0, 10);
        Make<ShakeByDistance>(fill: s => s.Player = player);
        Engine.Step(1 / 60f);
        // With the player 10 units away, nothing shakes.
        Assert.Equal(0, Stray(0.5f));

        player.transform.position = Vector3.zero;
        Assert.InRange(Stray(1), 0.2f, Bound(2));
        player.transform.position = new Vector3(0, 0, 30);
        // This gives the running shake time to die away before the next measurement.
        Stray(0.1f);
        Assert.Equal(0, Stray(0.5f));
    }

    [Fact]
    public void ShakeOnKeyPressShakesOnceAndFadesOut()
    {
        Make<ShakeOnKeyPress>(fill: s => s.FadeOutTime = 1);
        Assert.Equal(0, Stray(0.2f));
        Engine.PressKey(KeyCode.LeftShift);
        Assert.InRange(Stray(0.2f), 0.1f, Bound(2));
        // Once the one-second fade has passed, no stray remains.
        Stray(1);
        Assert.Equal(0, Stray(0.5f));
    }

    [Fact]
    public void ShakeOnTriggerShakesWhileThePlayerIsInside()
    {
        var zone = Make<BoxCollider>();
        zone.isTrigger = true;
        zone.size = new Vector3(4, 4, 4);
        zone.gameObject.AddComponent<ShakeOnTrigger>();
        var player = Make<BoxCollider>("Player");
        var stranger = Make<BoxCollider>();
        player.transform.position = stranger.transform.position = new Vector3(0, 0, 50);
        // Nothing is inside the 4-unit trigger at the origin yet.
        Assert.Equal(0, Stray(0.5f));

        stranger.transform.position = Vector3.zero;
        // An untagged collider inside the zone causes no shake.
        Assert.Equal(0, Stray(1.5f));
        // Two passes show that leaving and coming back shakes again.
        for (int entry = 0; entry < 2; entry++)
        {
            player.transform.position = Vector3.zero;
            Stray(1);
            Assert.InRange(Stray(1), 0.2f, Bound(2));
            player.transform.position = new Vector3(0, 0, 50);
            // Three seconds give the shake time to stop after the player leaves.
            Stray(3);
            Assert.Equal(0, Stray(0.5f));
        }
    }
}
