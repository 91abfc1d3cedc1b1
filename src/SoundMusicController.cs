/*
 * Keeps a single music player alive across scene loads: the first instance is kept with
 * DontDestroyOnLoad, and any later copy destroys its own object. Other code reaches it through the
 * static field to call PlayMusic and StopMusic.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundMusicController : MonoBehaviour {

	GlobalController GlobalControllerScript;
	AudioSource MusicAudioSource;
	
	public AudioClip[] MusicAudioClips;
	public string LastMusicName;
	public float MusicVolume;

	public static SoundMusicController MusicAudioControl;

	void Awake () {

		GlobalControllerScript = FindObjectOfType<GlobalController>();
		MusicAudioSource = gameObject.GetComponent<AudioSource> ();

		if (MusicAudioControl == null) {

			DontDestroyOnLoad (gameObject);
			MusicAudioControl = this;
		
		} else if (MusicAudioControl != this) {

			Destroy (gameObject);
		
		}
	
	}


	// Use this for initialization
	void Start () {
		
		if (!GlobalControllerScript.NewGame)
			MusicAudioSource.volume = 1f;
		else
			MusicAudioSource.volume = GlobalControllerScript.MusicVolume;
		
		
	}



	/// <summary>
	/// soundMusicIndex must be a valid index into MusicAudioClips; Play is called only when the
	/// source is not already playing.
	/// </summary>
	public void PlayMusic (int soundMusicIndex, bool loopState) {
		
		MusicAudioSource.clip = MusicAudioClips [soundMusicIndex];
		MusicAudioSource.loop = loopState;


		if (!MusicAudioSource.isPlaying)
			MusicAudioSource.Play ();


	}


	public void StopMusic () {

		MusicAudioSource.Stop ();


	}




}
