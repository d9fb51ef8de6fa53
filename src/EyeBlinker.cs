using UnityEngine;

/// <summary>
/// Makes the eyes blink at random intervals in the blinkTimeRange seconds.
/// </summary>
public class EyeBlinker : MonoBehaviour {
	
	public Transform[] eyes;
	public Vector2 blinkTimeRange = new Vector2(1.5f, 2.3f);
	public float blinkSpeed = 1f;
	Vector3[] iniscl;
	float timeToBink, blink;
	
	void Start () {
		iniscl = new Vector3[eyes.Length];
		for (int i = 0; i < eyes.Length; i++) {
			iniscl[i] = eyes[i].localScale;
		}
		timeToBink = Random.Range (blinkTimeRange.x, blinkTimeRange.y);
	}
	
	void Update () {
		if (blink > 0f) {
			// blink falls from 1 to 0, so |2·blink−1| scales the eyes 1→0→1. Note that it returns
			// them to the stored initial scale.
			blink = Mathf.Max(0f, blink-Time.deltaTime*blinkSpeed);
			float blf = blink*2f-1f;
			blf = Mathf.Abs(blf);
			for (int i = 0; i < eyes.Length; i++) {
				eyes[i].localScale = blf*iniscl[i];
			}
		}else{
			timeToBink -= Time.deltaTime;
			if (timeToBink < 0f) {
				blink = 1f;
				timeToBink = Random.Range (blinkTimeRange.x, blinkTimeRange.y);
			}
		}
	}
}
