using UnityEngine;
using EZCameraShake;

//This is an example how to adjust shake intesity depending on distance to some specifik object (Player)
public class ShakeByDistance : MonoBehaviour
{
    public GameObject Player; //the object to measure distance from

    /// <summary>
    /// Full shake at distance 0 and none at or beyond Distance. For example, at 5 units with
    /// Distance 10 the magnitude scale is 0.5.
    /// </summary>
    public float Distance = 10f; //the start falloff distance on wich you want the shake intensity to be effected 


    CameraShakeInstance _shakeInstance = null;
    // Start is called before the first frame update
    void Start()
    {
        //start shake and remember the shakeInstance
        _shakeInstance =CameraShaker.Instance.StartShake(2, 14, 0.0f);

    }

    // Update is called once per frame
    void Update()
    {
        //Measure distance between the player and the object this script is on
        var distance = Vector3.Distance(Player.transform.position, transform.position);

        //set the ScaleMagnitude of the _shakeInstance according to distance
        _shakeInstance.ScaleMagnitude = 1f - Mathf.Clamp01(distance / Distance) ;
    }
}
