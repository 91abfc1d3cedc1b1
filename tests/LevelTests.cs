/*
 * Tests the level scripts for health, hazards, AI traffic, sounds and the minimap. The constructor
 * starts a new game with health index 1 and volumes of 0.5 for effects and 0.7 for music, and adds
 * the sound controller, a GameController and an explosion particle system that the tests read. Box
 * colliders named by role stand in for vehicles, zones, terrain and drones; tests move them by
 * setting positions, step time, then read health text, GameOver, MessageIndex, destroyed objects,
 * wrecks and audio.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : World
{
    readonly GameController game;
    readonly ParticleSystem particle;
    /// <summary>
    /// The Wreck tag goes along to every copy, since Copy keeps the tag, which is how Wreck() finds
    /// the copy made when something explodes.
    /// </summary>
    readonly GameObject wreck = new GameObject("Wreck") { tag = "Wreck" };

    public LevelTests()
    {
        Make<GlobalController>("GlobalController", g => { g.NewGame = true; g.selectedHealthIndex = 1; g.EffectVolume = 0.5f; g.MusicVolume = 0.7f; });
        Make<SoundEffectController>("EffectController", e => e.EffectAudioClips = Enumerable.Range(0, 8).Select(_ => Clip(1)).ToArray());
        game = Make<GameController>();
        particle = Make<ParticleSystem>("ExplosionParticle");
    }

    static BoxCollider Box(string tag, Vector3 position, bool trigger = false, Vector3? size = null)
    {
        var box = Make<BoxCollider>(tag);
        box.transform.position = position;
        box.isTrigger = trigger;
        box.size = size ?? Vector3.one;
        return box;
    }

    VehicleHealth Vehicle(float x = 0)
    {
        var vehicle = Box("Vehicle", new Vector3(x, 0, 0)).gameObject;
        vehicle.AddComponent<Rigidbody>();
        var health = vehicle.AddComponent<VehicleHealth>();
        health.ExplodePrefab = wreck;
        health.healthCountText = Make<Text>();
        health.damageAudioClip = Clip(1);
        health.audioSource = vehicle.AddComponent<AudioSource>();
        health.RayLeangh = 2;
        // One frame after setup the health text reads "1", the count every test here starts from.
        Engine.Step(1 / 60f);
        return health;
    }

    /// <summary>
    /// The copy of ExplodePrefab, once the prefab itself is put away.
    /// </summary>
    GameObject Wreck()
    {
        // FindGameObjectWithTag skips inactive objects, so switching the prefab off leaves the
        // earliest-made active copy, as objects join Engine.objects in creation order.
        wreck.SetActive(false);
        return GameObject.FindGameObjectWithTag("Wreck");
    }

    static void MoveTo(Component target, float x, float z = 0) => target.transform.position = new Vector3(x, 0, z);

    [Fact]
    public void ExplosionZonesCostOneHealthEveryTwoSecondsThenExplode()
    {
        VehicleHealth vehicle = Vehicle();
        Assert.Equal("1", vehicle.healthCountText.text);
        Box("Explosion Zoon", new Vector3(10, 0, 0), true);
        Box("Explosion Zoon", new Vector3(20, 0, 0), true);

        // With GameWin set, entering the zone at x 10 costs nothing; after clearing it the vehicle
        // leaves and re-enters so the zone sees a new entry.
        game.GameWin = true;
        MoveTo(vehicle, 10);
        Run(0.1f);
        Assert.Equal("1", vehicle.healthCountText.text);
        game.GameWin = false;
        MoveTo(vehicle, 0);
        Run(0.1f);
        MoveTo(vehicle, 10);
        Run(0.1f);
        Assert.Equal("0", vehicle.healthCountText.text);
        Assert.True(vehicle.audioSource.isPlaying);
        MoveTo(vehicle, 20);
        // A full second inside the second zone still leaves the vehicle in place; only after a
        // second away and 0.2 to 0.4 s back inside does it explode.
        Run(1);
        Assert.True(vehicle);

        MoveTo(vehicle, 0);
        Run(1);
        MoveTo(vehicle, 20, 0.5f);
        Run(0.2f);
        Assert.False(game.GameOver);
        Run(0.2f);
        Assert.Equal((true, 2, true, false), (game.GameOver, game.MessageIndex, particle.isPlaying, (bool)vehicle));
        // The wreck stands where the vehicle was, z 0.5 included, so its position is taken from
        // the vehicle when it explodes.
        Assert.Equal(new Vector3(20, 0, 0.5f), Wreck().transform.position);
    }

    [Fact]
    public void ACarOrMotorCycleHitExplodes()
    {
        VehicleHealth rider = Vehicle(), driver = Vehicle(50);
        // The Car trigger sits on the driver at x 50 only: the first frame takes its health to 0,
        // the second ends the game with message 5 and destroys it, leaving the rider.
        Box("Car", new Vector3(50, 0, 0), true);
        Engine.Step(1 / 60f);
        Assert.Equal("0", driver.healthCountText.text);
        Engine.Step(1 / 60f);
        Assert.Equal((true, 5, false, true), (game.GameOver, game.MessageIndex, (bool)driver, (bool)rider));
        Assert.Equal(new Vector3(50, 0, 0), Wreck().transform.position);

        (game.GameOver, game.MessageIndex) = (false, 0);
        // After the flags are reset, a MotorCycle trigger on the rider must end the game again,
        // one frame after the health drops.
        Box("MotorCycle", Vector3.zero, true);
        Engine.Step(1 / 60f);
        Assert.Equal(("0", false), (rider.healthCountText.text, game.GameOver));
        Engine.Step(1 / 60f);
        Assert.Equal((true, 5, false), (game.GameOver, game.MessageIndex, (bool)rider));
    }

    [Fact]
    public void TerrainUnderTheVehicleEndsTheGameAfterOneSecond()
    {
        VehicleHealth vehicle = Vehicle();
        game.GameWin = true;
        // The slab's top is at y -0.5, touching the bottom of the unit vehicle box at y 0; while
        // GameWin is set, half a second on it costs nothing.
        Box("Terrain", new Vector3(0, -1, 0), size: new Vector3(10, 1, 10));
        Run(0.5f);
        Assert.Equal("1", vehicle.healthCountText.text);

        game.GameWin = false;
        Run(0.5f);
        // After GameWin clears, 0.5 s on terrain sets health to 0 and drag to 2 without ending the
        // game; 0.6 s more, 1.1 s in all, ends it with message 3.
        Assert.Equal(("0", 2f, false), (vehicle.healthCountText.text, vehicle.GetComponent<Rigidbody>().drag, game.GameOver));
        Run(0.6f);
        Assert.Equal((true, 3, false), (game.GameOver, game.MessageIndex, (bool)vehicle));
    }

    /// <summary>
    /// A trigger zone turned to yaw 90, holding its target (child 0) and spawn point (child 1).
    /// </summary>
    static (T zone, Vector3 target, Vector3 spawn) Zone<T>(float speed) where T : MonoBehaviour
    {
        // The zone is a 4-unit trigger cube at z 100; SetParent keeps world positions, so the
        // target stays 30 units along +x and the spawn 30 along -x at height 5, and the returned
        // values equal those set.
        var box = Box("Untagged", new Vector3(0, 0, 100), true, new Vector3(4, 4, 4));
        box.transform.rotation = Quaternion.Euler(0, 90, 0);
        var (target, spawn) = (new GameObject("Target").transform, new GameObject("Spawn").transform);
        target.position = new Vector3(30, 5, 100);
        spawn.position = new Vector3(-30, 5, 100);
        target.SetParent(box.transform);
        spawn.SetParent(box.transform);
        T zone = box.gameObject.AddComponent<T>();
        // GetField finds only a public field named speed; a type without one gives null and
        // SetValue then throws.
        typeof(T).GetField("speed").SetValue(zone, speed);
        return (zone, target.position, spawn.position);
    }

    static Transform Drone(string tag, Vector3 position, float roll)
    {
        var drone = Box(tag, position);
        // AssertSpawned later expects angles (0, 90, 20): the zone's yaw of 90 together with this
        // roll of 20.
        drone.transform.rotation = Quaternion.Euler(0, 0, roll);
        return drone.transform;
    }

    /// <summary>
    /// The vehicle leaves the zone and drives into it again.
    /// </summary>
    static void Reenter(Component vehicle)
    {
        MoveTo(vehicle, 0);
        Run(0.1f);
        MoveTo(vehicle, 0, 100);
        Engine.Step(1 / 60f);
    }

    static void AssertSpawned(Transform drone, Vector3 spawn, int offsetFrom, int offsetTo, float step)
    {
        // The step allows one frame of travel toward the target, since speed 60 for 1/60 s moves 1
        // unit along +x; the z band bounds the spread around the spawn point that each zone type
        // may produce.
        Assert.InRange(drone.position.x - spawn.x, 0, step);
        Assert.Equal(spawn.y, drone.position.y);
        Assert.InRange(drone.position.z - spawn.z, offsetFrom, offsetTo);
        Assert.InRange((drone.eulerAngles - new Vector3(0, 90, 20)).magnitude, 0, 0.01f);
    }

    [Fact]
    public void CarZonesSpawnTheCarAndDriveItToTheTarget()
    {
        var vehicle = Box("Vehicle", Vector3.zero);
        Transform car = Drone("Car", new Vector3(0, 0, -50), 20);
        var (controller, target, spawn) = Zone<CarAIController>(60);
        Engine.Step(1 / 60f);

        MoveTo(vehicle, 0, 100);
        Engine.Step(1 / 60f);
        AssertSpawned(car, spawn, -2, 1, 1);
        Assert.True(car.GetComponent<BoxCollider>().isTrigger);
        // Spawn to target is 60 units, which speed 60 covers in 1 s, so 1.1 s leaves the car
        // exactly on the target and no longer a trigger.
        Run(1.1f);
        Assert.Equal(target, car.position);
        Assert.False(car.GetComponent<BoxCollider>().isTrigger);

        // Destroying the controller leaves only the manager zone, added at the same place, to
        // react to the vehicle.
        Object.Destroy(controller);
        var (_, managerTarget, managerSpawn) = Zone<CarAIManager>(60);
        Reenter(vehicle);
        AssertSpawned(car, managerSpawn, -8, 7, 0);
        Run(0.5f);
        MoveTo(vehicle, 0);
        Run(0.5f);
        // About 30 units from the spawn, what half a second at speed 60 covers, although a full
        // second passed, half of it with the vehicle outside.
        Assert.InRange(car.position.x - managerSpawn.x, 28, 31);
        MoveTo(vehicle, 0, 100);
        Run(1.1f);
        Assert.Equal((managerTarget, false), (car.position, car.GetComponent<BoxCollider>().isTrigger));

        game.GameOver = true;
        // With the game over, entering again does not move the car away from the target.
        Reenter(vehicle);
        Run(0.5f);
        Assert.Equal(managerTarget, car.position);
    }

    [Fact]
    public void FighterZonesFlyTheFighterToTheTargetAndParkIt()
    {
        var vehicle = Box("Vehicle", Vector3.zero);
        Transform fighter = Drone("Fighter", new Vector3(0, 0, -50), 20);
        var (controller, _, spawn) = Zone<FighterAIController>(60);
        Vector3 parked = new Vector3(0, -500, 100);
        Engine.Step(1 / 60f);

        MoveTo(vehicle, 0, 100);
        Engine.Step(1 / 60f);
        AssertSpawned(fighter, spawn, -10, 9, 1);
        Run(1.1f);
        // Instead of resting at the target, the fighter ends 500 below the zone's centre.
        Assert.Equal(parked, fighter.position);

        Object.Destroy(controller);
        var (_, _, managerSpawn) = Zone<FighterAIManager>(60);
        Reenter(vehicle);
        AssertSpawned(fighter, managerSpawn, -10, 9, 0);
        Run(1.1f);
        Assert.Equal(parked, fighter.position);

        game.GameOver = true;
        Reenter(vehicle);
        Run(0.5f);
        Assert.Equal(parked, fighter.position);
    }

    [Fact]
    public void WaypointVehiclesDriveToTheirLastWaypointAndStop()
    {
        GameObject[] waypoints = { new GameObject("First"), new GameObject("Last") };
        waypoints[0].transform.position = new Vector3(0, 0, 5);
        waypoints[1].transform.position = new Vector3(6, 0, 12);
        var wheel = new GameObject("Wheel").transform;
        var car = Make<CarSimpleAI>(fill: c => { c.WayPoints = waypoints; c.Wheels = new[] { wheel }; c.CarSpeed = 5; c.RotationSpeed = 4; c.DrivingState = true; });
        var tank = Make<TankSimpleAI>(fill: t =>
        {
            t.WayPoints = waypoints;
            t.Wheels = new Transform[0];
            t.Trends = t.gameObject.AddComponent<Renderer>();
            t.TankSpeed = 5;
            t.RotationSpeed = 4;
            t.DrivingState = true;
            t.gameObject.AddComponent<AudioSource>().clip = Clip(30);
        });
        Run(0.5f);
        Assert.NotEqual(Quaternion.identity, wheel.localRotation);
        Assert.True(tank.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(Time.time, tank.Trends.material.mainTextureOffset.x);

        Run(5);
        foreach (Transform driven in new[] { car.transform, tank.transform })
        {
            Assert.InRange(Vector3.Distance(driven.position, waypoints[1].transform.position), 0, 1);
            // The last leg runs from (0,0,5) to (6,0,12), a heading of about atan(6/7) ≈ 41
            // degrees, which the 10 to 80 band surrounds.
            Assert.InRange(driven.eulerAngles.y, 10, 80);
        }
        Assert.False(car.DrivingState || tank.DrivingState);
        Vector3 stopped = car.transform.position;
        Run(1);
        Assert.Equal(stopped, car.transform.position);
    }

    [Fact]
    public void AnAICarHitExplodesItWithGameOverOnlyDuringPlay()
    {
        var vehicle = Box("Vehicle", new Vector3(0, 0, 50));
        CarSimpleAIHealth[] cars = new[] { 0f, 20f }.Select(x => Box("Untagged", new Vector3(x, 0, 0), true).gameObject).Select(o =>
        {
            o.AddComponent<AudioSource>();
            var health = o.AddComponent<CarSimpleAIHealth>();
            health.ExplodePrefab = wreck;
            return health;
        }).ToArray();
        Engine.Step(1 / 60f);
        // 0.5 is the effect volume set in the constructor.
        Assert.Equal(0.5f, cars[0].GetComponent<AudioSource>().volume);

        MoveTo(vehicle, 0);
        Run(0.1f);
        Assert.Equal((true, 5, false), (game.GameOver, game.MessageIndex, (bool)cars[0]));
        // The game is already over when the second car is hit: it still explodes, but MessageIndex
        // stays at the 2 set here.
        game.MessageIndex = 2;
        MoveTo(vehicle, 20);
        Run(0.1f);
        Assert.Equal((2, false), (game.MessageIndex, (bool)cars[1]));
        // The wreck found is the earlier one, from the car at the origin, since it was made first.
        Assert.Equal(new Vector3(0, 0, 0), Wreck().transform.position);
    }

    [Fact]
    public void AGoodBoxOnTerrainOrRoadEndsTheGameUnlessItIsOver()
    {
        var box = Box("Untagged", new Vector3(0, 5, 0)).gameObject.AddComponent<GoodBox>();
        Box("Road", Vector3.zero, size: new Vector3(10, 1, 10));
        Box("Terrain", new Vector3(50, 0, 0), size: new Vector3(10, 1, 10));
        Run(0.1f);
        // At y 0.8 the box's bottom, 0.3, sits below the road's top at 0.5, so the two overlap.
        box.transform.position = new Vector3(0, 0.8f, 0);
        Run(0.1f);
        Assert.Equal((true, 6), (game.GameOver, game.MessageIndex));

        game.MessageIndex = 3;
        box.transform.position = new Vector3(50, 0.8f, 0);
        Run(0.1f);
        // With the game already over, touching terrain leaves MessageIndex at the 3 set just
        // before.
        Assert.Equal(3, game.MessageIndex);
    }

    [Fact]
    public void LevelSoundsPlayDuringPlayAndFallSilentAtGameOver()
    {
        var vehicle = Box("Vehicle", new Vector3(0, 0, 50));
        var horn = Box("Untagged", Vector3.zero, true).gameObject;
        horn.AddComponent<AudioSource>().clip = Clip(1);
        horn.AddComponent<Sokho34>();
        var speaker = Make<Speeker>(fill: s => s.SpeekerSounds = new[] { Clip(5), Clip(5) });
        var sequence = Make<PlayAudioSequentially>(fill: p => { p.gameObject.AddComponent<AudioSource>(); p.ADClip = new[] { Clip(1), Clip(2) }; });
        Engine.Step(1 / 60f);
        // 0.5 and 0.7 are the effect and music volumes from the constructor.
        Assert.Equal(0.5f, horn.GetComponent<AudioSource>().volume);
        Assert.Equal(0.7f, speaker.GetComponent<AudioSource>().volume);
        Assert.Contains(speaker.GetComponent<AudioSource>().clip, speaker.SpeekerSounds);
        Assert.True(speaker.GetComponent<AudioSource>().isPlaying);

        MoveTo(vehicle, 0);
        Engine.Step(1 / 60f);
        Assert.True(horn.GetComponent<AudioSource>().isPlaying);

        Run(9.8f);
        Assert.False(sequence.ADSource.isPlaying);
        while (!sequence.ADSource.isPlaying)
            Engine.Step(1 / 60f);
        // The sequence stays silent past 9.8 s and starts at some frame between 10 and 50 s, found
        // by stepping one frame at a time.
        Assert.InRange(Time.time, 10, 50);
        Assert.Same(sequence.ADClip[0], sequence.ADSource.clip);
        Run(1.1f);
        Assert.Same(sequence.ADClip[1], sequence.ADSource.clip);
        Assert.True(sequence.ADSource.isPlaying);

        game.GameOver = true;
        Engine.Step(1 / 60f);
        Assert.False(sequence.ADSource.isPlaying);
        MoveTo(vehicle, 50);
        Run(2);
        MoveTo(vehicle, 0);
        Engine.Step(1 / 60f);
        // After game over the horn stays silent even though the vehicle leaves and enters its
        // trigger again.
        Assert.False(horn.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void TheMinimapMarkerFollowsTheVehicle()
    {
        var vehicle = Box("Vehicle", new Vector3(50, 0, 100));
        vehicle.transform.rotation = Quaternion.Euler(0, 30, 0);
        var minimap = new GameObject("Minimap").AddComponent<RectTransform>();
        minimap.sizeDelta = new Vector2(200, 200);
        var marker = Make<VehicleIndicator>(fill: v => { v.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(20, 20); v.MinimapRect = minimap; });
        Engine.Step(1 / 60f);
        Assert.Equal(new Vector3(110, -80, 0), marker.transform.localPosition);
        // A yaw of 30 on the vehicle shows as a z rotation of 330, that is -30, on the marker.
        Assert.InRange(marker.transform.localRotation.eulerAngles.z, 329.99f, 330.01f);
    }
}
