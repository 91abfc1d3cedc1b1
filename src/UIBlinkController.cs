/*
 * Hides this object's CanvasGroup for blinkDuration seconds whenever the watched Text content
 * changes, comparing the text on each OnGUI call and then restoring full opacity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBlinkController : MonoBehaviour {

	CanvasGroup canvasGroup;
	string myString;
	string newString;
	public Text textField;
	public float blinkDuration;

	private void Awake() {
		canvasGroup = GetComponent<CanvasGroup>();
	}

	void Start(){
		// Records the starting text as the baseline, so the initial content never triggers a
		// blink.
		myString = textField.text;
	}
	void OnGUI() {
		newString = textField.text;
		if(myString != newString)
		{
			myString = newString;
			StartCoroutine(Blink());
		}
	}

	IEnumerator Blink() {
		canvasGroup.alpha = 0;
		yield return new WaitForSeconds(blinkDuration);
		canvasGroup.alpha = 1;
		yield return null;
	}
}
