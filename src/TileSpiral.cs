/*
 * Sends the companion along a spiral path made of pathContainer's child transforms. The probe is a
 * 0.2 sphere at pathContainer itself. On contact the companion's agent is turned off and the
 * companion is tweened along the nodes for three seconds, after which Done restores its rotation
 * and agent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TileSpiral : MonoBehaviour
{
	[Header ("Spiral Settings")]
	public Transform pathContainer;

	private int currentNodePosition;
	private List<Transform> path = new List<Transform> ();
	private Vector3 collisionNode;
	private float collisionRadius = 0.2f;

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
			CompanionWorldCore.instance.m_companionWorldAnimation.Animate ("celebrate");
		} else {
			collisionNode = pathContainer.position;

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
		// While the agent is disabled, the contact is ignored. Update checks again each frame, so
		// the ride starts once the agent is back on inside the sphere.
		if (!CompanionWorldCore.instance.m_companionWorldAgent.AgentEnabled ()) {
			return;
		}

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

		// Uses the same three seconds as the tween time.
		Invoke ("Done", 3f);
	}

	public void Done ()
	{
		CompanionWorldCore.instance.transform.rotation = Quaternion.identity;
		CompanionWorldCore.instance.m_companionWorldAgent.EnableAgent ();
		isEntering = false;
	}
}
