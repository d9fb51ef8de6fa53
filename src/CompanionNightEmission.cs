/*
 * Builds a companion's emission color from the open child's avatar color and then runs the
 * NightEmission setup.
 */
using UnityEngine;
public class CompanionNightEmission : NightEmission {
	
	protected override System.Collections.IEnumerator Start(){
		
		// Waits until a child is open and has a nonempty avatar color.
		yield return new WaitUntil (() => ChildrenManager.instance != null 
		                            && ChildrenManager.instance.currentOpenChild != null 
		                            && !string.IsNullOrEmpty(ChildrenManager.instance.currentOpenChild.colorAvatar));

		materialsEmissionColor = new Color[1];
		// Appends "ff" so the parsed color is fully opaque.
		ColorUtility.TryParseHtmlString ("#" + ChildrenManager.instance.currentOpenChild.colorAvatar + "ff", out materialsEmissionColor[0]);

		float h, s, v;
		Color.RGBToHSV (materialsEmissionColor [0], out h, out s, out v);

		// Raises saturation by 1.75 and lowers value by 1.5; for example, s 0.4 and v 0.9 become
		// 0.7 and 0.6.
		materialsEmissionColor [0] = Color.HSVToRGB (h, s * 1.75f, v / 1.5f);
	
		StartCoroutine (base.Start());

	}
}
