/*
 * Rides the companion from startBorder to target. When the companion reaches startBorder, hints
 * are turned off and the companion is tweened to target while celebrating. Done turns the agent
 * and hints back on and, one second later, lets the probe trigger again.
 */
using UnityEngine;

public class TilePergamine : MonoBehaviour
{
	private float collisionRadius = 0.5f;
	public Transform startBorder;
	public Transform target;

	private Vector3 collisionNode;
	private bool isEntering;
	
	void Start ()
	{
		// Read only once here, so moving startBorder at runtime does not move the probe.
		collisionNode = startBorder.position;
	}
	
	void Update ()
	{
		if (isEntering) {
			CompanionWorldCore.instance.m_companionWorldAnimation.Animate ("celebrate");
		} else {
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
		HintSystemManager.instance.Enable (false);

		CompanionWorldCore.instance.m_companionWorldAudio.PlayCompanionAudio ("effect_weee");

		CompanionWorldCore.instance.m_companionWorldTweens.MoveTo (target.position, "celebrate", this.gameObject, false);
	}

	public void Done ()
	{
		CompanionWorldCore.instance.transform.rotation = Quaternion.Euler (0f, 0f, 0f);
		CompanionWorldCore.instance.m_companionWorldAgent.EnableAgent ();
		HintSystemManager.instance.Enable (true);

		Invoke ("ReEnable", 1f);
	}

	void ReEnable ()
	{
		isEntering = false;
	}

	private void OnDrawGizmos ()
	{
		Gizmos.DrawWireSphere (collisionNode, collisionRadius);
	}
}
