/*
 * Holds the id of the activity or game a portal loads. When showSlugDebug is on, a TextMesh
 * showing siteToGo is built once, then moved to the tile and turned each frame; its text is set
 * only when it is created.
 */
using UnityEngine;

public class TilePortals : TileLand
{
	[Tooltip ("The id/name of activity or game to load.")]
	public string siteToGo;
	private bool showSlugDebug;
	private TextMesh tm;

	void Update ()
	{
		if (showSlugDebug) {
			if (tm == null) {
				var tmGo = new GameObject ();
				tm = tmGo.AddComponent<TextMesh> ();
				tm.anchor = TextAnchor.MiddleCenter;
				tm.alignment = TextAlignment.Center;
				tm.fontSize = 500;
				tm.transform.localScale = Vector3.one * 0.01f;
				tm.text = siteToGo;
			} else {
				tm.transform.position = transform.position;
				tm.transform.LookAt (transform.position - Camera.main.transform.position);
			}
		}
	}
}
