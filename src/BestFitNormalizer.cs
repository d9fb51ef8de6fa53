using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Gives every registered text the smallest best-fit size any of them picked, as UITextSizeNormalized does
/// for a fixed group.
/// </summary>
public class BestFitNormalizer {

	List<Text> texts = new List<Text> ();

	public void Clear () {
		texts.Clear ();
	}

	public void AddText (Text text) {
		texts.Add (text);
	}

	public void Update () {
		int bestFitSize = 999;
		foreach (Text singleText in texts) {
			if (singleText.cachedTextGenerator.fontSizeUsedForBestFit > 0 && singleText.cachedTextGenerator.fontSizeUsedForBestFit < bestFitSize)
				bestFitSize = singleText.cachedTextGenerator.fontSizeUsedForBestFit;
		}
		if (bestFitSize == 999)
			return;
		foreach (Text singleText in texts)
			singleText.resizeTextMaxSize = bestFitSize;
	}
}
