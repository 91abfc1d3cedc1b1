// The start: does Unity's part for one level. It builds in code what the level scene holds, runs
// frames at 60 a second, drives the player's vehicle forward as the driver's input would, and prints
// what the level's scripts did. The vehicle's health is what the saved progress file says.
using System;
using UnityEngine;
using UnityEngine.UI;

// Program.cs moves the vehicle 10/60 along its forward axis before each Step, so that frame's
// physics sees the new position.
var global = new GameObject("GlobalController") { tag = "GlobalController" };
global.AddComponent<GlobalController>();

// Each of the eight clips has 44100 samples at 44100 Hz, so each lasts one second.
var effects = new GameObject("SoundEffectController") { tag = "EffectController" };
var effectController = effects.AddComponent<SoundEffectController>();
effectController.EffectAudioClips = new AudioClip[8];
for (int i = 0; i < 8; i++)
    effectController.EffectAudioClips[i] = AudioClip.Create("blank" + i, 44100, 1, 44100, false);

var game = new GameObject("GameController").AddComponent<GameController>();

// The road's box is centred at z 200 and is 400 long, so it spans z 0 to 400 and y -0.5 to 0.5.
var road = new GameObject("Road") { tag = "Road" };
road.transform.position = new Vector3(0, 0, 200);
road.AddComponent<BoxCollider>().size = new Vector3(10, 1, 400);

var particle = new GameObject("ExplosionParticle") { tag = "ExplosionParticle" }.AddComponent<ParticleSystem>();

// The two trigger boxes span z 19 to 21 and 39 to 41, and y -0.5 to 3.5, so the vehicle's path
// crosses both.
foreach (float z in new[] { 20f, 40f })
{
    var zone = new GameObject("Explosion Zone") { tag = "Explosion Zoon" };
    zone.transform.position = new Vector3(0, 1.5f, z);
    var zoneBox = zone.AddComponent<BoxCollider>();
    zoneBox.size = new Vector3(10, 4, 2);
    zoneBox.isTrigger = true;
}

// The vehicle's box spans y 1 to 2, clear of the road's top at 0.5. Its front, at z + 2, first
// passes 19 at about 1.7 s.
var vehicle = new GameObject("Vehicle") { tag = "Vehicle" };
vehicle.transform.position = new Vector3(0, 1.5f, 0);
vehicle.AddComponent<BoxCollider>().size = new Vector3(2, 1, 4);
vehicle.AddComponent<Rigidbody>();
var health = vehicle.AddComponent<VehicleHealth>();
health.ExplodePrefab = new GameObject("Explosion");
health.healthCountText = new GameObject("HealthText").AddComponent<Text>();
health.damageAudioClip = AudioClip.Create("damage", 22050, 1, 44100, false);
health.audioSource = vehicle.AddComponent<AudioSource>();
health.RayLeangh = 2;

Console.WriteLine($"Progress file: {Application.persistentDataPath}/playerInfo.dat, selected health {GlobalController.control.selectedHealthIndex}");
const float speed = 10f;
// The loop runs at most 1800 frames, which is 30 s at 60 a second, and stops on the frame that
// sets GameOver.
for (int frame = 1; frame <= 30 * 60 && !game.GameOver; frame++)
{
    // A destroyed vehicle tests false, so it stops moving and its z prints as NaN.
    if (vehicle)
        vehicle.transform.position += vehicle.transform.forward * speed / 60f;
    Engine.Step(1 / 60f);
    // This prints once per simulated second and on the frame that ends the game.
    if (frame % 60 == 0 || game.GameOver)
        Console.WriteLine($"t={Time.time,5:F2} s  z={(vehicle ? vehicle.transform.position.z : float.NaN),6:F2}  health={health.healthCountText.text}  GameOver={game.GameOver}  MessageIndex={game.MessageIndex}");
}
Console.WriteLine(game.GameOver
    ? $"Game over: message {game.MessageIndex}, vehicle destroyed: {!vehicle}, explosion particle playing: {particle.isPlaying}"
    : "No game over within 30 s.");
