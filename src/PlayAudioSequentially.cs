/*
 * Plays ADClip in order on this object's AudioSource after a random delay, and disables the source
 * once the GameController reports game over.
 */
using UnityEngine;
using System.Collections;

public class PlayAudioSequentially : MonoBehaviour {

	public AudioSource ADSource;

	public AudioClip[] ADClip;

	GameController GameControllerScript;

	// Use this for initialization
	void Start () {

		GameControllerScript = FindObjectOfType<GameController>();
	
		ADSource = GetComponent <AudioSource>();
		
		StartCoroutine (PlayAudio());		
	
	}

	void Update ()
	{
		if (GameControllerScript.GameOver)
			ADSource.enabled = false;

	}
	
	IEnumerator PlayAudio ()
	{
		
		// Random.Range with int arguments excludes its maximum, so the delay is a whole number of
		// seconds from 10 to 49.
		yield return new WaitForSeconds (Random.Range(10, 50));
		
		for (int i = 0; i < ADClip.Length; i++) {			
			ADSource.clip = ADClip[i];
			ADSource.Play();
			
			while (ADSource.isPlaying)
				yield return null;			
		}
	}
}
