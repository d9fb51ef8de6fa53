/*
 * Slides the companion down a helix. The child transforms of pathContainer form the path, and when
 * the companion reaches the first node it is tweened along all nodes for three seconds with its
 * agent off. Done is invoked after the same three seconds; it restores rotation and agent and
 * turns the probe back on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TileSlideHelix : MonoBehaviour
{
	[Header ("Spiral Settings")]
	public Transform pathContainer;

	private int currentNodePosition;
	private List<Transform> path = new List<Transform> ();
	private Vector3 collisionNode;
	private float collisionRadius = 0.7f;

	private bool isEntering;

	void Awake ()
	{
		foreach (Transform node in pathContainer) {
			path.Add (node);
		}
	}

	void Update ()
	{
		if (isEntering) {
			// Throughout the ride, the companion is set to a fixed -50 degree pitch every frame.
			CompanionWorldCore.instance.transform.rotation = Quaternion.Euler (-50f, 0f, 0f);
			CompanionWorldCore.instance.m_companionWorldAnimation.Animate ("celebrate");
		} else {
			// pathContainer needs at least one child, or this index throws.
			collisionNode = path [0].position;

			Collider[] nearColliders = Physics.OverlapSphere (collisionNode, collisionRadius);

			foreach (Collider c in nearColliders) {
				if (c.CompareTag ("COMPANION")) {
					Interaction ();
					break;
				}
			}
		}
	}

	public void Interaction ()
	{
		isEntering = true;

		HintSystemManager.instance.HideAll ();
		CompanionWorldCore.instance.m_companionWorldAgent.DisableAgent ();
		CompanionWorldCore.instance.m_companionWorldAudio.PlayCompanionAudio ("effect_weee");
		Hashtable optionsTween = new Hashtable ();
		optionsTween.Add ("path", path.ToArray ());
		optionsTween.Add ("axis", "y");
		optionsTween.Add ("orienttopath", true);
		optionsTween.Add ("easetype", "linear");
		optionsTween.Add ("time", 3);

		iTween.MoveTo (CompanionWorldCore.instance.transform.gameObject, optionsTween);

		// Matches the tween time of 3, so Done runs as the slide ends.
		Invoke ("Done", 3f);
	}

	public void Done ()
	{
		CompanionWorldCore.instance.transform.rotation = Quaternion.identity;
		CompanionWorldCore.instance.m_companionWorldAgent.EnableAgent ();
		isEntering = false;
	}
}
