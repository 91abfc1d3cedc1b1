/*
 * Ties a UI slider to the AudioSource on the object tagged MusicController. The slider starts at
 * the GlobalController's stored music volume, then sets that source's volume every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicVolumeSlider : MonoBehaviour {

	Slider VolumeSlider;

	public AudioSource MusicAudioSource;

	GlobalController globalControllerScript;
	
	// Use this for initialization
	void Start () {
	
		VolumeSlider = GetComponent <Slider> ();
		MusicAudioSource = GameObject.FindGameObjectWithTag ("MusicController").GetComponent <AudioSource> ();
		globalControllerScript = GameObject.FindGameObjectWithTag ("GlobalController").GetComponent <GlobalController> ();

		VolumeSlider.value = globalControllerScript.MusicVolume;
		
	}
	
	// Update is called once per frame
	void Update () {

		MusicAudioSource.volume = VolumeSlider.value;

	}
}
