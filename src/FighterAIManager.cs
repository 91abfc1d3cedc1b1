/*
 * Moves a tagged fighter from the physics trigger callbacks rather than from Update. Entering
 * places the fighter at the second child plus a random z offset of -10 to 9 and sets the flying
 * flag. Each OnTriggerStay while flying advances it one step toward the first child. Arrival, or
 * leaving while at the target, parks it 500 units below this object. Nothing moves while the
 * vehicle is outside the trigger, and no launch starts once GameController reports game over.
 */
using System.Collections;
using UnityEngine;

public class FighterAIManager : MonoBehaviour
{
    private Transform Fighter;
    private Transform Target;
    private Transform SpawnPos;

    public float speed;
    private bool FlyingState;

    private int RandSpawnPos;

    // Start is called before the first frame update
    void Start()
    {
        this.RandSpawnPos = Random.Range(-10, 10);
        this.Fighter = GameObject.FindGameObjectWithTag("Fighter").GetComponent<Transform>();
        this.Target = this.transform.GetChild(0).transform;
        this.SpawnPos = this.transform.GetChild(1).transform;
    }

    void OnTriggerEnter(Collider other)
    {
        // FindObjectOfType searches the scene on every entry, and the check only blocks new
        // launches, not a flight already under way.
        if (FindObjectOfType<GameController>().GameOver)
            return;

        if (other.gameObject.tag == "Vehicle")
        {
            Vector3 EulerAngle = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Fighter.eulerAngles.z);
            Fighter.transform.rotation = Quaternion.Euler(EulerAngle);
            Fighter.transform.position = new Vector3(SpawnPos.position.x, SpawnPos.position.y,
                SpawnPos.position.z + this.RandSpawnPos);
            FlyingState = true;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Vehicle")
        {
            // The flag is cleared on arrival, so later stay callbacks stop moving the fighter
            // until the next entry.
            if (FlyingState == false)
                return;
            StartCoroutine(MoveFighter());
        }
    }

    /// <summary>
    /// Parks the fighter only if it is exactly at the target when the vehicle leaves; otherwise it
    /// stays where it stopped.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Vehicle")
        {
            if (Fighter.transform.position == Target.transform.position)
            {
                Fighter.transform.position = new Vector3(transform.position.x, transform.position.y - 500,
                    transform.position.z);
                FlyingState = false;
            }
        }
    }

    // Moves at once, inside the physics step that started it, so each step moves the fighter once.
    IEnumerator MoveFighter()
    {
        float Step = speed * Time.deltaTime;
        Fighter.position = Vector3.MoveTowards(Fighter.position, Target.position, Step);

        if (Fighter.position == Target.position)
        {
            FlyingState = false;
            Fighter.transform.position = new Vector3(this.transform.position.x, this.transform.position.y - 500,
                this.transform.position.z);
        }

        yield return new WaitForSeconds(0);
    }
}
