/*
 * Waits three seconds after start, then plays each ADClip entry once on this object's AudioSource,
 * in array order, starting each clip only after the previous one stops.
 */
using UnityEngine;
using System.Collections;

public class CutSceneVocalController : MonoBehaviour {

	public AudioSource ADSource;

	public AudioClip[] ADClip;
	
	// Use this for initialization
	void Start () {
	
		ADSource = GetComponent <AudioSource>();

		StartCoroutine (PlayAudio());
	
	}





	IEnumerator PlayAudio ()
	{

		yield return new WaitForSeconds (3f);

		for (int i = 0; i < ADClip.Length; i++) {			
			ADSource.clip = ADClip[i];
			ADSource.Play();

			while (ADSource.isPlaying)
				yield return null;			
		}
	}
}
