/*
 * Drives a tank through WayPoints in order while DrivingState is set. Each frame it moves forward,
 * turns toward the current waypoint, spins the wheels and scrolls the track texture. After the
 * last waypoint it resets to the first and stops.
 */
using UnityEngine;

public class TankSimpleAI : MonoBehaviour
{
	public GameObject[] WayPoints;
	public Transform[] Wheels;
	public Renderer Trends;
	public float TankSpeed;
	private float WheelSpeed;
	public float RotationSpeed;
	public bool DrivingState;
	private int WaypointInd;
	private float MinDistance = 1f;

	void Start ()
	{
		// Wheel spin in degrees per second is tied to tank speed; for example, TankSpeed 5 gives
		// 500.
		WheelSpeed = TankSpeed * 100;

	}

	void Update ()
	{
		if (DrivingState) {
			Move ();
		}	
	}

	void Move ()
	{
		if (!GetComponent<AudioSource> ().isPlaying) {
			GetComponent<AudioSource> ().Play ();
		}

		Vector2 Offset = new Vector2 (Time.time * 1, 0);
		Trends.material.mainTextureOffset = Offset;
		Quaternion NewRotation;

		foreach (Transform Wheel in Wheels) {
			Wheel.Rotate (WheelSpeed * Time.deltaTime, 0, 0);
		}

		transform.position += transform.forward * TankSpeed * Time.deltaTime;

		// A waypoint counts as reached within MinDistance, which is 1 unit.
		if (Vector3.Distance (transform.position, WayPoints [WaypointInd].transform.position) < MinDistance) {
			WaypointInd++;
		}

		// Wrapping here keeps the index valid for the LookRotation lookup below.
		if (WaypointInd == WayPoints.Length) {
			WaypointInd = 0;
			DrivingState = false;
		}
		NewRotation = Quaternion.LookRotation (WayPoints [WaypointInd].transform.position - transform.position);
		transform.rotation = Quaternion.Slerp (transform.rotation, NewRotation, RotationSpeed * Time.deltaTime);

	}
}
