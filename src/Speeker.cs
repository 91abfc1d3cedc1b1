/*
 * Plays one random clip from SpeekerSounds at start, at the GlobalController music volume;
 * SpeekerSounds must not be empty.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Speeker : MonoBehaviour
{
	public AudioClip[] SpeekerSounds;

	void Start ()
	{
		gameObject.GetComponent<AudioSource> ().volume = FindObjectOfType<GlobalController> ().MusicVolume;
		GetComponent<AudioSource> ().clip = SpeekerSounds [Random.Range (0, SpeekerSounds.Length)];
		GetComponent<AudioSource> ().Play ();
	}


}
