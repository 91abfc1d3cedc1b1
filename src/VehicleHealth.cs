/*
 * Tracks the player vehicle's health and ends the game when the vehicle is destroyed. Health
 * starts at the global selectedHealthIndex, and each entry into an Explosion Zoon trigger costs
 * one point; dropping below zero starts a bomb explosion. Hitting a Car or MotorCycle trigger, or
 * a downward ray finding Terrain, zeroes health and starts an explosion coroutine. Each coroutine
 * waits DelayTime, sets GameOver with its own message index, destroys the vehicle and spawns
 * ExplodePrefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class VehicleHealth : MonoBehaviour
{
	public GameObject ExplodePrefab;
	private GameController gameController;
	private GlobalController globalController;
	private float VehicleHeight;
	private float CurrentVehicleHeight;
	private bool Exploded;
	private bool EnterTrigger;
	private ParticleSystem ExplosionParticle;
	private Rigidbody VehicleRigidbody;
	private float DelayTime;
	/// <summary>
	/// Set when MinExplosion starts, so the Terrain branch starts that coroutine at most once.
	/// </summary>
	private bool IsCoroutineMinStarted;

	public float RayLeangh;

	public Text healthCountText; // used to display health count in game text.
	private int healthCount; // used to count healts in game.

	private bool outOfRoad;

	public AudioClip damageAudioClip;
	public AudioSource audioSource;
		
	void Start ()
	{
		globalController = FindObjectOfType<GlobalController> ();
		gameController = FindObjectOfType<GameController> ();
		// The scene needs an object tagged ExplosionParticle that has a ParticleSystem.
		ExplosionParticle = GameObject.FindGameObjectWithTag ("ExplosionParticle").GetComponent<ParticleSystem> ();
		VehicleRigidbody = GetComponent<Rigidbody> ();
		CurrentVehicleHeight = transform.position.y;

		healthCount = globalController.selectedHealthIndex;
		healthCountText.text = healthCount.ToString ();
	}

	void Update ()
	{
		if (gameController.GameOver || gameController.GameWin) {
			return;
		}

		// Once Terrain has been hit, an explosion is already pending, so no further ray checks are
		// made.
		if (outOfRoad) {
			return;
		}

		RaycastHit hit;

		if (Physics.Raycast (transform.position, Vector3.down, out hit, RayLeangh)) {

			Debug.DrawRay (transform.position, Vector3.down * RayLeangh, Color.green);

			if (hit.collider.tag == "Terrain") {
				outOfRoad = true;

				// This path waits longer than a bomb hit, and drag 2 slows the vehicle before it
				// is destroyed.
				DelayTime = 1f;
				VehicleRigidbody.drag = 2;

				healthCount = 0;
				healthCountText.text = healthCount.ToString ();

				if (!IsCoroutineMinStarted) {
					StartCoroutine (MinExplosion ());
				}
			}
		}
	}

	void OnTriggerEnter (Collider Coll)
	{
		if (Coll.tag == "Explosion Zoon" && !gameController.GameWin) {

			// EnterTrigger acts as a two-second lockout, so repeated zone entries within that time
			// cost only one point.
			if (EnterTrigger) {
				return;
			}

			EnterTrigger = true;
			StartCoroutine (SetEnterTriggerToFalse ());

			DelayTime = 0.3f;

			// With health 1, the first hit leaves 0 and the text shows 0. The second hit gives -1,
			// which is clamped to 0 and starts BombExplosion after 0.3 s.
			if (healthCount >= 0) {
				healthCount--;
				audioSource.clip = damageAudioClip;
				if (!audioSource.isPlaying) {
					audioSource.Play ();
				}
			}

			if (healthCount < 0) {
				healthCount = 0;
				StartCoroutine (BombExplosion ());
			}

			if (healthCount >= 0) {
				healthCountText.text = healthCount.ToString ();
			}
		}
	
		if (Coll.tag == "Car") {
			if (EnterTrigger) {
				return;
			}

			healthCount = 0;
			healthCountText.text = healthCount.ToString();

			// Nothing resets this flag, so later trigger entries are ignored while the explosion
			// is pending.
			EnterTrigger = true;
			DelayTime = 0;
	
			StartCoroutine (AccidentExplosion ());
		}

		if (Coll.tag == "MotorCycle") {
			if (EnterTrigger) {
				return;
			}

			healthCount = 0;
			healthCountText.text = healthCount.ToString();

			EnterTrigger = true;
			DelayTime = 0;

			StartCoroutine (AccidentExplosion ());
		}

	}

	IEnumerator SetEnterTriggerToFalse ()
	{
		yield return new WaitForSeconds (2);
		EnterTrigger = false;
		yield return null;
	}

	IEnumerator AccidentExplosion ()
	{
		yield return new WaitForSeconds (DelayTime);

		FindObjectOfType<GameController> ().GameOver = true;
		FindObjectOfType<GameController> ().MessageIndex = 5;

		// Destroy takes effect at the end of the frame, so transform is still readable by the
		// Instantiate that follows.
		Destroy (gameObject);
		Instantiate (ExplodePrefab, transform.position, transform.rotation);

	}

	IEnumerator BombExplosion ()
	{
		yield return new WaitForSeconds (DelayTime);

		FindObjectOfType<GameController> ().GameOver = true;
		FindObjectOfType<GameController> ().MessageIndex = 2;
		FindObjectOfType<SoundEffectController> ().PlaySoundEffect (2);

		Destroy (gameObject);

		// Moves the shared particle system 10 units above the vehicle along its up axis before
		// playing it.
		ExplosionParticle.gameObject.transform.position = transform.position + transform.up * 10;
		ExplosionParticle.Play ();
		Instantiate (ExplodePrefab, transform.position, transform.rotation);

		yield return null;
	}

	IEnumerator MinExplosion ()
	{
		IsCoroutineMinStarted = true;

		yield return new WaitForSeconds (DelayTime);

		FindObjectOfType<GameController> ().GameOver = true;
		FindObjectOfType<GameController> ().MessageIndex = 3;
		FindObjectOfType<SoundEffectController> ().PlaySoundEffect (2);

		Destroy (gameObject);

		ExplosionParticle.gameObject.transform.position = transform.position + transform.up * 10;
		ExplosionParticle.Play ();
		Instantiate (ExplodePrefab, transform.position, transform.rotation);

		yield return null;
	}

}
