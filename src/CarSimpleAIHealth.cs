/*
 * On the first Vehicle-tagged trigger contact, destroys this object and spawns ExplodePrefab at
 * its pose. If the game was not over yet, it also sets GameController's GameOver and message index
 * 5. EnteredTrigger keeps this to a single accident, and Start sets the AudioSource volume to the
 * global effect volume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarSimpleAIHealth : MonoBehaviour
{
    public GameObject ExplodePrefab;
    bool EnteredTrigger;
    // Start is called before the first frame update
    void Start()
    {
        this.gameObject.GetComponent<AudioSource>().volume = FindObjectOfType<GlobalController>().EffectVolume;
    }

    void OnTriggerEnter(Collider Coll)
    {
        if (EnteredTrigger == false && Coll.tag == "Vehicle" && FindObjectOfType<GameController>().GameOver == false)
        {
            EnteredTrigger = true;
            StartCoroutine(AccidentWithMessage());
        }
        // Because the first branch sets EnteredTrigger, at most one of the two branches runs per
        // object.
        if (EnteredTrigger == false && Coll.tag == "Vehicle" && FindObjectOfType<GameController>().GameOver == true)
        {
            EnteredTrigger = true;
            StartCoroutine(AccidentWithoutMessage());
        }
    }

    IEnumerator AccidentWithMessage()
    {
        yield return new WaitForSeconds(0);
        FindObjectOfType<GameController>().GameOver = true;
        FindObjectOfType<GameController>().MessageIndex = 5;
        // Destroy takes effect at the end of the frame, so the transform is still readable for the
        // Instantiate below.
        Destroy(this.gameObject);
        Instantiate(ExplodePrefab, this.transform.position, this.transform.rotation);
        yield return null;
    }

    IEnumerator AccidentWithoutMessage()
    {
        yield return new WaitForSeconds(0);
        Destroy(this.gameObject);
        Instantiate(ExplodePrefab, this.transform.position, this.transform.rotation);
        yield return null;
    }
}
