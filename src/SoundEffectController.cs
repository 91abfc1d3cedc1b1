/*
 * Keeps one sound-effect player alive across scenes. At start its volume is set to full or to the
 * saved effect volume, and it plays a clip chosen by index.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))] public class SoundEffectController : MonoBehaviour
{
    private GlobalController GlobalControllerScript;
    public AudioSource EffectAudioSource;
    public AudioClip[] EffectAudioClips;
    public float EffectVolume;
    public static SoundEffectController EffectAudioControl;

    void Awake()
    {
        // The GlobalController found here is read in Start; the singleton check below follows the
        // same pattern as GlobalController.
        GlobalControllerScript = FindObjectOfType<GlobalController>();
        EffectAudioSource = gameObject.GetComponent<AudioSource>();

        if (EffectAudioControl == null)
        {
            DontDestroyOnLoad(gameObject);
            EffectAudioControl = this;
        }
        else if (EffectAudioControl != this)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        if (!GlobalControllerScript.NewGame)
        {
            EffectAudioSource.volume = 1.0f;
        }
        else
        {
            EffectAudioSource.volume = GlobalControllerScript.EffectVolume;
        }
    }

    /// <summary>
    /// Indices 0 and 1 play those clips. Index 2 picks a random clip from 2 to 7, because integer
    /// Random.Range excludes its upper bound, so the array needs at least eight clips. Other
    /// indices do nothing, and assigning a clip restarts the shared source.
    /// </summary>
    public void PlaySoundEffect(int soundEffectIndex)
    {
        if (soundEffectIndex == 0)
        {
            EffectAudioSource.clip = EffectAudioClips[0];
            EffectAudioSource.Play();
        }
        
        if (soundEffectIndex == 1)
        {
            EffectAudioSource.clip = EffectAudioClips[1];
            EffectAudioSource.Play();
        }

        if (soundEffectIndex == 2)
        {
            EffectAudioSource.clip = EffectAudioClips[Random.Range(2, 8)];
            EffectAudioSource.Play();
        }
    }
}
