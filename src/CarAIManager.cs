/*
 * Places the Car-tagged object at a spawn point when a Vehicle-tagged collider enters this
 * trigger. It then nudges the car toward the first child only while that collider stays inside,
 * with one coroutine step per OnTriggerStay call. Each trigger callback first checks the
 * GameController's GameOver flag and a missing car; if either holds, it stops the coroutine stored
 * in MoveCarCo and returns. The car turns solid again when it reaches the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarAIManager : MonoBehaviour
{
    Transform Car;
    Transform Target;
    Transform SpawnPos;
    public float speed;
    bool DrivingState = false; int RandSpawnPos;
    bool MoveCoroutineStarted;
    IEnumerator MoveCarCo;
    // Start is called before the first frame update
    void Start()
    {
        // Integer Random.Range excludes the maximum, so the spawn z offset lies from -8 to 7.
        RandSpawnPos = Random.Range(-8, 8);
        Car = GameObject.FindGameObjectWithTag("Car").GetComponent<Transform>();
        Target = transform.GetChild(0).transform;
        SpawnPos = transform.GetChild(1).transform;
        MoveCarCo = MoveCar();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (FindObjectOfType<GameController>().GameOver == true || Car == null)
        {
            StopCoroutine(MoveCarCo);
            return;
        }
        if (other.gameObject.tag == "Vehicle")
        {
            Car.GetComponent<BoxCollider>().isTrigger = true;
            Vector3 newRotationAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Car.eulerAngles.z);
            Car.transform.rotation = Quaternion.Euler(newRotationAngles);
            Car.transform.position = new Vector3(SpawnPos.position.x, SpawnPos.position.y, SpawnPos.position.z + RandSpawnPos);
            DrivingState = true;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (FindObjectOfType<GameController>().GameOver == true || Car == null)
        {
            DrivingState = false;
            StopCoroutine(MoveCarCo);
            return;
        }
        if (other.gameObject.tag == "Vehicle" && DrivingState == true)
        {
            // Each stay call starts a fresh MoveCar, so the car advances once per call. If the
            // Vehicle leaves before arrival, no further steps come and the car stays where it
            // stopped.
            StartCoroutine(MoveCar());
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (FindObjectOfType<GameController>().GameOver == true || Car == null)
        {
            StopCoroutine(MoveCarCo);
            return;
        }
        if (other.gameObject.tag == "Vehicle" && Car.transform.position == Target.transform.position)
        {
            Car.GetComponent<BoxCollider>().isTrigger = false;
            DrivingState = false;
        }
    }

    /// <summary>
    /// This is a one-shot move: it advances the car a single step at once, inside the physics step
    /// that started it, so no move is left pending for a later frame.
    /// </summary>
    IEnumerator MoveCar()
    {
        // For example, speed 10 with deltaTime 0.02 gives a 0.2-unit step. MoveTowards does not
        // overshoot and lands exactly on the target once the remaining distance is within one
        // step.
        float step = speed * Time.deltaTime;
        Car.position = Vector3.MoveTowards(Car.position, Target.position, step);
        if (Car.position == Target.position)
        {
            DrivingState = false;
            Car.GetComponent<BoxCollider>().isTrigger = false;
        }
        yield return new WaitForSeconds(0);
        yield return null;
    }
}
