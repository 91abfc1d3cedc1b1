/*
 * When a Vehicle-tagged collider enters this trigger, the one object tagged Car becomes a trigger,
 * takes this object's pitch and yaw, jumps to the second child's position shifted along z, and
 * starts driving. Update then moves it toward the first child at speed units per second. Once it
 * arrives, driving stops and its box collider turns solid again. Start must run first so the
 * children are found.
 */
using UnityEngine;

public class CarAIController : MonoBehaviour
{
    Transform Car;
    Transform Target;
    Transform SpawnPos;
    public float speed;
    bool DrivingState = false; int RandSpawnPos;
    bool MoveCoroutineStarted;
    // Start is called before the first frame update
    void Start()
    {
        // Integer Random.Range excludes the maximum, so the z offset is -2, -1, 0 or 1, picked
        // once per object.
        RandSpawnPos = Random.Range(-2, 2);
        Car = GameObject.FindGameObjectWithTag("Car").GetComponent<Transform>();
        Target = transform.GetChild(0).transform;
        SpawnPos = transform.GetChild(1).transform;
    }

    // Update is called once per frame
    void Update()
    {
        if (Car != null && DrivingState == true)
        {
            float step = speed * Time.deltaTime;
            Car.position = Vector3.MoveTowards(Car.position, Target.position, step);
            if (Car.position == Target.position)
            {
                DrivingState = false;
                Car.GetComponent<BoxCollider>().isTrigger = false;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (Car != null)
            if (other.gameObject.tag == "Vehicle")
            {
                Car.GetComponent<BoxCollider>().isTrigger = true;
                // Keeps the car's own roll while taking this object's pitch and yaw.
                Vector3 newRotationAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Car.eulerAngles.z);
                Car.transform.rotation = Quaternion.Euler(newRotationAngles);
                Car.transform.position = new Vector3(SpawnPos.position.x, SpawnPos.position.y, SpawnPos.position.z + RandSpawnPos);
                DrivingState = true;
            }
    }

    private void OnTriggerExit(Collider other)
    {
        if (Car != null)
            if (other.gameObject.tag == "Vehicle" && Car.transform.position == Target.transform.position)
            {
                Car.GetComponent<BoxCollider>().isTrigger = false;
                DrivingState = false;
            }
    }
}
