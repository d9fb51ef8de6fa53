/*
 * Runs a roller coaster ride. When the companion reaches the cart it walks onto it, and the first
 * Done call seats it and starts the cart animation in ping-pong mode. While the cart runs, its
 * speed and sound pitch rise; near the end of the first pass the companion is thrown off in a
 * parabola, and after a full return trip the cart stops and the probe resumes. A second Done call
 * bursts the world balloons.
 */
using UnityEngine;

public class TileRollerCoaster : MonoBehaviour
{
	private Vector3 collisionNode;
	private float collisionRadius = 0.6f;

	public Transform cart;
	private bool isEntering;
	private Animation cartAnimation;
	private bool endReached;
	private float stopTimeAtEnd = 1.0f;

	private TileBaloon baloons;

	private AudioSource audioSource;
	private AudioClip audioLoop;
	private AudioClip audioExplosion;
	private int doneStatus;

	void Awake ()
	{
		audioSource = GetComponent<AudioSource> ();
		cartAnimation = cart.GetComponent<Animation> ();
		// Starting speed. Update raises it by 0.25 per second up to 3, so from 0.1 the cap is
		// reached after about 11.6 seconds.
		cartAnimation ["TileRollerCoaster"].speed = 0.1f;

		audioLoop = Resources.Load ("World/Sounds/effect_roller_coaster") as AudioClip;
		audioExplosion = Resources.Load ("World/Sounds/effect_baloon_exp") as AudioClip;

		if (audioLoop != null) {
			audioSource.clip = audioLoop;
		}
	}

	void Update ()
	{
		// Looked up once the world exists, because the second step of Done needs it.
		if (WorldManager.instance.worldCreated && baloons == null) {
			baloons = GameObject.FindGameObjectWithTag ("WorldBaloons").GetComponent<TileBaloon> ();
		}


		if (!endReached && isEntering) {
			CompanionWorldCore.instance.m_companionWorldAnimation.Animate ("celebrate");
		}

		if (cartAnimation.isPlaying) {
			if (cartAnimation ["TileRollerCoaster"].speed < 3f) {
				cartAnimation ["TileRollerCoaster"].speed += Time.deltaTime * 0.25f;
			}

			if (!audioSource.isPlaying && !endReached) {
				audioSource.Play ();
				// Each time the loop clip ends and restarts, the pitch rises by 0.05, until Done
				// resets it to 1.
				audioSource.pitch += 0.05f;
			}

			if (cartAnimation ["TileRollerCoaster"].time > (cartAnimation ["TileRollerCoaster"].length - stopTimeAtEnd) && !endReached) {
				CompanionWorldCore.instance.ReleaseParent ();
				CompanionWorldCore.instance.m_companionWorldTweens.Parabola (cart.position - (transform.right * 8), 5f, gameObject);

				endReached = true;
			}

			// In PingPong mode time keeps growing, so twice the length means the cart has gone out
			// and back.
			if (cartAnimation ["TileRollerCoaster"].time > (cartAnimation ["TileRollerCoaster"].length * 2f)) {
				cartAnimation.Stop ();
				endReached = false;
				isEntering = false;
			}
		} else {

			if (isEntering) {
				return;
			}

			collisionNode = cart.position;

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
		HintSystemManager.instance.Enable (false);

		DataManager.instance.LogEvent ("child", "tile_used", "tile_roller_coaster");

		isEntering = true;

		Vector3 position = cart.position;
		position.z += 0.5f;

		CompanionWorldCore.instance.m_companionWorldTweens.MoveTo (position, "walk", gameObject);
	}

	public void Done ()
	{
		// doneStatus alternates on each call: 0 seats the companion and starts the ride, and 1
		// sets off the balloons and the explosion sound.
		if (doneStatus == 0) {
			CompanionWorldCore.instance.m_companionWorldAudio.PlayCompanionAudio ("effect_weee");
			CompanionWorldCore.instance.SetParentOptions (cart, Vector3.zero, Quaternion.Euler (0f, -90f, 0f));
			HintSystemManager.instance.Enable (true);

			audioSource.pitch = 1.0f;
			audioSource.volume = 0.6f;

			cartAnimation ["TileRollerCoaster"].wrapMode = WrapMode.PingPong;
			cartAnimation ["TileRollerCoaster"].speed = 0.1f;
			cartAnimation.Play ("TileRollerCoaster");


			doneStatus = 1;
		} else if (doneStatus == 1) {
			baloons.SendMessage ("Explosion", SendMessageOptions.DontRequireReceiver);

			audioSource.volume = 1.0f;
			audioSource.PlayOneShot (audioExplosion);

			doneStatus = 0;
		}
	}

	private void OnDrawGizmos ()
	{
		Gizmos.DrawSphere (collisionNode, collisionRadius);
	}
}
