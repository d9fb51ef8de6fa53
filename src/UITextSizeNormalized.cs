/*
 * Gives a group of best-fit Texts one shared maximum font size: the smallest size any of them
 * fitted, converted by the canvas scale factor.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UITextSizeNormalized : MonoBehaviour {
	public Canvas canvas;
	public Text[] uiTextGroup;

	void Start () {
		StartCoroutine(NormalizeTextSizes());
	}

	IEnumerator NormalizeTextSizes() {
		// Waiting one frame lets the text generators compute their best-fit sizes before they are
		// read.
		yield return null;
		int bestFitSize = 999;

		foreach(Text singleText in uiTextGroup) {
			if(singleText.cachedTextGenerator.fontSizeUsedForBestFit < bestFitSize)
				bestFitSize = singleText.cachedTextGenerator.fontSizeUsedForBestFit;
		}

		foreach(Text singleText in uiTextGroup) {
			// For example, a smallest fit of 48 at scale factor 2 gives a maximum size of 24.
			singleText.resizeTextMaxSize = (int)Mathf.Floor(bestFitSize / canvas.scaleFactor);
		}
	}
}
