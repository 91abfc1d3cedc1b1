/*
 * Fades this object's CanvasGroup alpha from 0 to 1 starting 18 seconds after Start, then from 1
 * to 0 starting 26 seconds after Start. Delay coroutines only raise the StartFadeIn or
 * StartFadeOut flag. Update then advances the shared CurrentTime timer each frame and starts a
 * fade coroutine that maps it onto alpha.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))] public class CutSceneScreenFader : MonoBehaviour
{
    private float CurrentTime;
    public float FadeInDuration = 3.0f;
    public float FadeOutDuration = 3.0f;
    public bool StartFadeIn;
    public bool StartFadeOut;

    private void Start() 
    {
        // Both delays count from the same moment, so with the default 3-second durations the
        // fade-in ends near 21 seconds, before the fade-out flag rises at 26.
        StartCoroutine(ActiveFadeOut());
        StartCoroutine(ActiveFadeIn());
    }

    private void Update() 
    {
        if (StartFadeIn)
        {
            // Raising one flag clears the other so the shared timer drives only one direction;
            // fade-in is checked first, so it wins if both are set in one frame.
            StartFadeOut = false;
            if (CurrentTime < FadeInDuration)
            {
                CurrentTime += Time.deltaTime;
                StartCoroutine(FadeIn());
            }

            else
            {
                StartFadeIn = false;
                CurrentTime = 0;
            }
        }

        if (StartFadeOut)
        {
            StartFadeIn = false;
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

    IEnumerator FadeIn()
    {
        while (CurrentTime < FadeInDuration)
        {
            gameObject.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0.0f, 1.0f, CurrentTime / FadeInDuration);
            yield return null;
        }
    }

    IEnumerator FadeOut()
    {
        while (CurrentTime < FadeOutDuration)
        {
            gameObject.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1.0f, 0.0f, CurrentTime / FadeOutDuration);
            yield return null;
        }
    }

    IEnumerator ActiveFadeOut()
    {
        yield return new WaitForSeconds(26.0f);
        StartFadeOut = true;
        yield return null;
    }    
    
    IEnumerator ActiveFadeIn()
    {
        yield return new WaitForSeconds(18.0f);
        StartFadeIn = true;
        yield return null;
    }
}
