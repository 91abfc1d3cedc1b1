/*
 * Fades this object's CanvasGroup alpha from 0 to 1 over FadeInDuration seconds whenever something
 * else sets StartFadeIn; nothing in this class sets that flag.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))] public class UIFadeIn : MonoBehaviour
{
    private float CurrentTime;
    public float FadeInDuration = 3.0f;
    public bool StartFadeIn;

    private void Start() 
    {
    }

    private void Update() 
    {
        if (StartFadeIn)
        {
                if (CurrentTime < FadeInDuration)
                {
                    CurrentTime += Time.deltaTime;
                    StartCoroutine(FadeIn());
                }

                else
                {
                    // Clearing the flag and resetting the timer lets the same fade be triggered
                    // again; alpha is not set back to 0 first.
                    StartFadeIn = false;
                    CurrentTime = 0;
                }
        }
    }

    IEnumerator FadeIn()
    {
        while (CurrentTime < FadeInDuration)
        {
            gameObject.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0.0f, 1.0f, CurrentTime / FadeInDuration);
            yield return null;
        }
    }
}
