/*
 * Plays this object's sound, at the saved effect volume, when a Vehicle-tagged collider enters
 * while the game is not over.
 */
using UnityEngine;

public class Sokho34 : MonoBehaviour
{
    void Start()
    {
        GetComponent<AudioSource>().volume = FindObjectOfType<GlobalController>().EffectVolume;
    }

    void OnTriggerEnter(Collider Coll)
    {
        if (Coll.tag == "Vehicle" && FindObjectOfType<GameController>().GameOver == false)
        {
            GetComponent<AudioSource>().Play();
        }
    }
}
