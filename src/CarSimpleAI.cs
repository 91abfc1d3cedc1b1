/*
 * While DrivingState is set, drives this object forward at CarSpeed, spins each wheel and turns
 * gradually toward the current waypoint. Passing the last waypoint resets the index and stops
 * driving.
 */
using UnityEngine;

public class CarSimpleAI : MonoBehaviour
{
    public GameObject[] WayPoints;
    public Transform[] Wheels;
    public float CarSpeed;
    public float RotationSpeed;
    public bool DrivingState = false;
    float WheelSpeed;
    int WaypointInd;
    // Start is called before the first frame update
    void Start()
    {
        // Wheel spin is in degrees per second about local x; for example, CarSpeed 5 gives 1000.
        WheelSpeed = CarSpeed * 200;
    }

    // Update is called once per frame
    void Update()
    {
        if (DrivingState == true)
            Move();
    }

    void Move()
    {
        foreach (Transform Wheel in Wheels)
        {
            Wheel.Rotate(WheelSpeed * Time.deltaTime, 0, 0);
        }

        transform.position += transform.forward * CarSpeed * Time.deltaTime;
        if (Vector3.Distance(this.transform.position, WayPoints[WaypointInd].transform.position) < 1.0f)
        {
            WaypointInd += 1;
        }
        // Checked after the increment so the index is back to 0 before the lookup below uses it.
        if (WaypointInd == WayPoints.Length)
        {
            WaypointInd = 0; DrivingState = false;
        }
        var newRotation = Quaternion.LookRotation(WayPoints[WaypointInd].transform.position - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, newRotation, RotationSpeed * Time.deltaTime);
    }
}
