/*
 * Ties a UI slider to the AudioSource on the object tagged EffectController. The slider starts at
 * the GlobalController's stored effect volume, then sets that source's volume every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectVoiumeSlider : MonoBehaviour {

	Slider VolumeSlider;

	public AudioSource EffectAudioSource;

	GlobalController globalControllerScript;
	
	// Use this for initialization
	void Start () {
	
		VolumeSlider = GetComponent <Slider> ();
		EffectAudioSource = GameObject.FindGameObjectWithTag ("EffectController").GetComponent <AudioSource> ();
		globalControllerScript = GameObject.FindGameObjectWithTag ("GlobalController").GetComponent <GlobalController> ();

		VolumeSlider.value = globalControllerScript.EffectVolume;
	
	}
	
	// Update is called once per frame
	void Update () {

		EffectAudioSource.volume = VolumeSlider.value;

	}
}
