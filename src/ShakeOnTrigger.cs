using UnityEngine;
using EZCameraShake;

//This is example for how to start a shake when entering a trigger
public class ShakeOnTrigger : MonoBehaviour
{
    /// <summary>
    /// One instance is reused for every enter and exit. It holds zero intensity until the player
    /// enters.
    /// </summary>
    CameraShakeInstance _shakeInstance;
    // Start is called before the first frame update
    void Start()
    {
        //start the shake and determine target intesity, roughness and fade in duration.
        _shakeInstance = CameraShaker.Instance.StartShake(2, 15, 2);

        //The shake is now running, but lets make its intesity 0 by calling StartFadeOut() with 0 as duration;
        _shakeInstance.StartFadeOut(0);

        //Keep DeleteOnInactive false so the shaker does not delete it while its intensity is 0.
        //this is used so we can refer the same shake instance as long as we want
        _shakeInstance.DeleteOnInactive = false;
    }

    private void OnTriggerEnter(Collider c)
    {
        // Only colliders tagged Player start or stop the shake; other colliders entering the zone
        // are ignored.
        if (c.CompareTag("Player"))
        {
            //Start a fadeIn from the current ShakeInstance.CurrentShakePosition and egt the magnitude and roughness from the preset to the main one over 1 second
            _shakeInstance.StartFadeIn(1);
        }
    }

    private void OnTriggerExit(Collider c)
    {
        if (c.CompareTag("Player"))
        {
            //start fading out the shake over 3 seconds
            _shakeInstance.StartFadeOut(3);
        }
    }
}
