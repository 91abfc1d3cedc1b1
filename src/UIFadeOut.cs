/*
 * Fades this object's CanvasGroup alpha from 1 to 0 over FadeOutDuration seconds whenever
 * something else sets StartFadeOut.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))] public class UIFadeOut : MonoBehaviour
{
    private float CurrentTime;
    public float FadeOutDuration = 3.0f;
    public bool StartFadeOut;

    private void Start() 
    {
    }

    private void Update() 
    {
        if (StartFadeOut)
        {
                if (CurrentTime < FadeOutDuration)
                {
                    CurrentTime += Time.deltaTime;
                    StartCoroutine(FadeOut());
                }

                else
                {
                    StartFadeOut = false;
                    CurrentTime = 0;
                }
        }
    }

    IEnumerator FadeOut()
    {
        while (CurrentTime < FadeOutDuration)
        {
            // With FadeOutDuration 3 and CurrentTime 2.4, alpha is Lerp(1, 0, 0.8) = 0.2; once the
            // timer reaches the duration, Update clears the flag and resets the timer.
            gameObject.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1.0f, 0.0f, CurrentTime / FadeOutDuration);
            yield return null;
        }
    }
}
