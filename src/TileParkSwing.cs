/*
 * Runs a swing ride for the companion. Each frame it probes a sphere two units below the swing,
 * and when the companion enters it, the companion is seated on the swing while the swing animation
 * plays. Once the animation stops, the companion is released, stands and walks off, and after four
 * seconds the probe and hints come back. isEntering switches the probe off for the whole ride, and
 * isBalancing marks that the swing animation is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TileParkSwing : MonoBehaviour
{
	private Vector3 collisionNode;
	private float collisionRadius = 0.3f;

	private bool isEntering;
	private Animation anim;
	private bool isBalancing;

	void Awake ()
	{
		anim = GetComponent<Animation> ();
	}
	
	void Update ()
	{
		// Done calls anim.Play before it sets isBalancing, so this fires only once the ride's
		// animation has finished.
		if (isBalancing && !anim.isPlaying) {
			Complete ();
		}

		if (isEntering) {
		} else {
			Vector3 nodePosition = transform.position;
			nodePosition.y -= 2f;

			collisionNode = nodePosition;

			Collider[] nearColliders = Physics.OverlapSphere (collisionNode, collisionRadius);
			
			foreach (Collider c in nearColliders) {
				if (c.CompareTag ("COMPANION")) {
					Interaction ();
					break;
				}
			}
		}
	}

	private void Interaction ()
	{
		Vector3 portalPosition = transform.position;
		portalPosition.y += 0.35f;

		Done ();

		isEntering = true;
		HintSystemManager.instance.Enable (false);
	}

	private void Done ()
	{
		CompanionWorldCore.instance.m_companionWorldAgent.DisableAgent ();
		CompanionWorldCore.instance.SetParentOptions (transform, Vector3.down * 2f, Quaternion.Euler (0f, 0f, 0f));
		anim.Play ();
		CompanionWorldCore.instance.m_companionWorldAnimation.Animate ("sit");


		isBalancing = true;
	}

	private void Complete ()
	{
		isBalancing = false;
		CompanionWorldCore.instance.ReleaseParent ();
		CompanionWorldCore.instance.m_companionWorldAnimation.Animate ("stand");

		Vector3 position = transform.position + transform.forward;
		position.y -= 0.35f;

		CompanionWorldCore.instance.m_companionWorldAgent.SetAgentDestination (position);
		StartCoroutine ("EnableAgain");
	}

	IEnumerator EnableAgain ()
	{

		yield return new WaitForSeconds (4f);

		isEntering = false;
		HintSystemManager.instance.Enable (true);
	}

	private void OnDrawGizmos ()
	{
		Vector3 nodePosition = transform.position;
		nodePosition.y -= 2f;

		Gizmos.DrawSphere (nodePosition, collisionRadius);
	}
}
