using UnityEngine;
using EZCameraShake;

//Demonstrate how to start a simple shake by pressing a key
public class ShakeOnKeyPress : MonoBehaviour
{

    public float Magnitude = 2f; //the intensity of the shake
    public float Roughness = 10f;  //how jaggered/rapid the shake is
    public float FadeOutTime = 5f; //How long it takes for the shake to fade

    // Update is called once per frame
    void Update()
    {
        //When you press left Shift the camera will shake
        if(Input.GetKeyDown(KeyCode.LeftShift))
        {
            // A fade-in of 0 starts at full Magnitude, then fades out over FadeOutTime seconds.
            CameraShaker.Instance.ShakeOnce(Magnitude, Roughness, 0f, FadeOutTime);
        }
    }
}
